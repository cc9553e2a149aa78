/*
 * Drives the options screen reached from home. Sound, language, the service buttons and login are
 * each tapped and checked through the screen texts, the game's state and the log. ToOptions is the
 * shared way in, including the half-second wait the screen transition needs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using velrabex;
using Xunit;

public class OptionsTests
{
    internal static void ToOptions()
    {
        HomeTests.ToHome();
        Host.Tap("_buttonOption");
        Host.Wait(0.5f);
        Assert.Equal("OptionsScreen", Play.Top);
    }

    /// <summary>
    /// Reads the text of the named object's Text component.
    /// </summary>
    static string Text(string name)
    {
        return Host.Find(name).GetComponent<Text>().text;
    }

    [Fact]
    public void MuteIsKeptAcrossARestart()
    {
        ToOptions();
        Assert.Equal("Sound on", Text("soundText"));
        Assert.True(Host.Tap("buttonSoundOn"));
        Assert.Equal("Sound off", Text("soundText"));
        Assert.True(SoundManager.IsMute);

        // Restart drops focus first, which saves, and then starts again on the same data folder.
        // The mute therefore has to come back from storage.
        Play.Restart();
        // 2.5 s lets the restarted game reach the home screen before Options is tapped.
        Host.Wait(2.5f);
        Assert.True(SoundManager.IsMute);
        Host.Tap("_buttonOption");
        Host.Wait(0.5f);
        Assert.Equal("Sound off", Text("soundText"));
        Assert.True(Host.Find("buttonSoundOn").GetComponent<ButtonToggleView>().Toggle);
    }

    [Fact]
    public void ASoundManagerThatReplacesADestroyedOnePlaysOnItsOwnSource()
    {
        HomeTests.ToHome();
        SoundManager.Play(FX.ButtonClick);
        UnityEngine.Object.Destroy(Host.Find("SoundManager"));
        Host.Wait(1.5f);
        // The first play ran on the old manager, which has since been destroyed. A SoundManager
        // built afterwards must play the next sound on its own AudioSource.
        var manager = Build.Child(null, "SoundManager", typeof(SoundManager));
        SoundManager.Play(FX.ButtonClick);
        Assert.True(manager.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void TheLanguageButtonTakesTheNextLanguageAndItsTexts()
    {
        ToOptions();
        Assert.Equal("English", Text("languageText"));
        Assert.True(Host.Tap("buttonLocalization"));
        // The language after English is Russian. The label, the stored language and the flag
        // sprite all change, and texts set afterwards, such as the sound label, come in the new
        // language.
        Assert.Equal("Русский", Text("languageText"));
        Assert.Equal("ru-ru", Play.Get<MainModel>().CurrentLanguage);
        Assert.Same(Resources.Load<Sprite>("flags/ru-ru"), Host.Find("flagImage").GetComponent<Image>().sprite);

        Host.Tap("buttonSoundOn");
        Assert.Equal("Звук выкл.", Text("soundText"));
    }

    [Fact]
    public void LeaderboardAchievementsAndMoreGamesReachTheirServices()
    {
        ToOptions();
        var log = new List<string>();
        Application.logMessageReceived += (text, stack, type) => log.Add(text);
        Host.Tap("buttonLeaderboard");
        Host.Tap("buttonAchievement");
        Host.Tap("buttonMoreGames");
        // Each button has reached its service if the matching log line is present.
        Assert.Contains("[GameCenter] asked to show all leaderboards", log);
        Assert.Contains("[GameCenter] asked to show the achievements", log);
        Assert.Contains("[NoodleNewsClient] asked to show the publisher's more games page", log);
    }

    [Fact]
    public void FacebookLogsInAndOut()
    {
        ToOptions();
        var toggle = Host.Find("buttonFacebook").GetComponent<ButtonToggleView>();
        Assert.False(toggle.Toggle);
        Host.Tap("buttonFacebook");
        // Logging in takes time, so the toggle turns on only after the wait.
        Host.Wait(1.5f);
        Assert.True(StandIn.Facebook.IsLoggedIn);
        Assert.True(toggle.Toggle);

        Host.Tap("buttonFacebook");
        // Logging out takes effect at once, with no wait.
        Assert.False(StandIn.Facebook.IsLoggedIn);
        Assert.False(toggle.Toggle);
    }
}
