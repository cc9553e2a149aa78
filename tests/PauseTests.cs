/*
 * Checks pausing a running level. The HUD button, the back key and losing focus each pause it.
 * Play or back resumes after a countdown, and menu leaves without counting a loss. Resumes holds
 * the countdown checks that both resume paths share.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using velrabex;
using Xunit;

public class PauseTests
{
    static void Resumes(LevelController level)
    {
        var counter = Host.Find("_counterText").GetComponent<Text>();
        Assert.Equal("3", counter.text);
        // During the countdown the play button no longer responds.
        Assert.False(Host.Tap("_buttonPlay"));
        // Just over a second takes the counter from 3 to 2, and the level stays paused until the
        // count ends within the next 2.7 s.
        Host.Wait(1.05f);
        Assert.Equal("2", counter.text);
        Assert.True(level.IsPause);
        Host.Wait(2.7f);
        Assert.False(level.IsPause);
        Assert.Equal("HUDScreen", Play.Top);
    }

    [Fact]
    public void HudButtonOrBackKeyPausesPlayOrBackResumesAfterACountdownAndMenuLeavesWithoutALoss()
    {
        PlayTests.Home(3);
        PlayTests.StartLevel(3);
        var level = Host.Level;

        Assert.True(Host.Tap("_buttonPause"));
        Assert.Equal("PauseScreen", Play.Top);
        Assert.True(level.IsPause);
        float time = level.Time;
        Host.Wait(1);
        // The level's time does not move while it is paused.
        Assert.Equal(time, level.Time);
        Assert.True(Host.Tap("_buttonPlay"));
        Resumes(level);
        Assert.True(level.Time > time);

        Host.Key(KeyCode.Escape);
        Assert.Equal("PauseScreen", Play.Top);
        Assert.True(level.IsPause);
        Host.Wait(0.5f);
        Host.Key(KeyCode.Escape);
        Resumes(level);

        Assert.True(Host.Tap("_buttonPause"));
        Assert.True(Host.Tap("_buttonMenu"));
        Host.Wait(0.6f);
        Assert.Equal("SelectLevelScreen", Play.Top);
        Assert.False(level.InGame);
        // Leaving through the menu records no loss for level 3.
        Assert.Equal(0, Play.Get<MainModel>().GetLevelLoses(3));
    }

    [Fact]
    public void LosingFocusPausesTheLevelAndSavesTheProgress()
    {
        PlayTests.Home(3);
        PlayTests.StartLevel(3);
        string prefs = Path.Combine(Play.DataDir, "storage.prefs");
        // The progress is not in the prefs file yet; the focus loss below is what writes it.
        Assert.DoesNotContain("unlck_lvls", File.ReadAllText(prefs));

        Engine.SetFocus(false);
        Host.Wait(0.1f);
        Assert.True(Host.Level.IsPause);
        Assert.Equal("PauseScreen", Play.Top);
        Assert.Contains("unlck_lvls", File.ReadAllText(prefs));
    }
}
