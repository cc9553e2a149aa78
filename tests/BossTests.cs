using System.Collections.Generic;
using UnityEngine;
using velrabex;
using Xunit;

public class BossTests
{
    [Fact]
    public void EachCrystalHurtsTheBossItDiesAtTheTenthAndTheWinIsABossWin()
    {
        PlayTests.Home(10);
        var log = new List<string>();
        Application.logMessageReceived += (text, stack, type) => log.Add(text);
        var messages = new List<string>();
        Play.Get<ShowLevelMessageSignal>().AddListener((text, autoHide) => messages.Add(text));
        StopLevelType? stop = null;
        Play.Get<StopLevelSignal>().AddListener(t => stop = t);
        PlayTests.StartLevel(10);
        var level = Host.Level;

        Assert.True(PlayTests.WaitFor(() => level.CurrentBoss != null));
        var boss = level.CurrentBoss;
        PlayTests.Collect(1, shield: true);
        Assert.True(level.InGame);
        Assert.True(boss.View.gameObject.activeSelf);
        PlayTests.Collect(0, shield: true);
        Assert.Equal(StopLevelType.WinBoss, stop);

        var said = new[] { "%boss_ahaha", "%boss_your_dead", "%boss_ouch", "%boss_better_give_up", "%boss_arrr", "%boss_you_win" };
        Assert.Equal(System.Array.ConvertAll(said, Localizator.Instance.Get), messages);
        Assert.DoesNotContain(log, l => l.Contains("ACHIEVEMENT_KILL_1_BOSS"));
        Host.Wait(4);
        Assert.False(boss.View.gameObject.activeSelf);
        Assert.Contains(log, l => l.Contains("asked to report ACHIEVEMENT_KILL_1_BOSS"));
        Assert.Equal("GameoverScreen", Play.Top);
    }
}
