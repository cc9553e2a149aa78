/*
 * Drives boss levels end to end. PlayTests.Home and StartLevel put a returning player into a
 * level. Listeners on the game's signals and on the log record what the level says and how it
 * stops. PlayTests.Collect or Steer then roll the player, with the shield booster kept on, until a
 * condition holds. The asserts read the level controller, the views found in the scene and the
 * collected log lines.
 */
using System.Collections.Generic;
using UnityEngine;
using velrabex;
using Xunit;

public class BossTests
{
    [Fact]
    public void EachCrystalHurtsTheBossItDiesAtTheTenthAndTheWinIsABossWin()
    {
        // Level 10 has to be unlocked to start it; DataTests checks that every tenth level holds a
        // boss.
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
        // Stopping with one crystal left shows that the boss survives nine hits and the level is
        // still running.
        PlayTests.Collect(1, shield: true);
        Assert.True(level.InGame);
        Assert.True(boss.View.gameObject.activeSelf);
        PlayTests.Collect(0, shield: true);
        Assert.Equal(StopLevelType.WinBoss, stop);

        var said = new[] { "%boss_ahaha", "%boss_your_dead", "%boss_ouch", "%boss_better_give_up", "%boss_arrr", "%boss_you_win" };
        // The expected messages are keys, localised through Localizator.Instance.Get in the same
        // order they were shown.
        Assert.Equal(System.Array.ConvertAll(said, Localizator.Instance.Get), messages);
        // Right at the win, the achievement has not been reported yet.
        Assert.DoesNotContain(log, l => l.Contains("ACHIEVEMENT_KILL_1_BOSS"));
        Host.Wait(4);
        Assert.False(boss.View.gameObject.activeSelf);
        // The report comes only after the four-second wait, by which time the boss view has been
        // deactivated.
        Assert.Contains(log, l => l.Contains("asked to report ACHIEVEMENT_KILL_1_BOSS"));
        Assert.Equal("GameoverScreen", Play.Top);
    }

    [Fact]
    public void MessagesQueuedBehindAShownOneEachTakeTheirOwnSlot()
    {
        PlayTests.Home(1);
        PlayTests.StartLevel(0);
        var show = Play.Get<ShowLevelMessageSignal>();
        show.Dispatch("one", true);
        show.Dispatch("two", true);
        show.Dispatch("three", true);
        // At 2.5 s the first message is moving out and the second coming in.
        Host.Wait(2.5f);
        var view = Object.FindObjectOfType<LevelMessageView>();
        Assert.Equal(new[] { "one", "two" }, new[] { view.message1.text, view.message2.text });
    }

    [Fact]
    public void TheBossReusesItsBulletsOnceTheyHaveCrashed()
    {
        PlayTests.Home(10);
        PlayTests.StartLevel(10);
        var bullets = new HashSet<BulletView>();
        int ticks = 0;
        // Each tick adds every BulletView alive at that moment to the set. Over 150 ticks only two
        // distinct views ever appear, so crashed bullets come back rather than new ones being
        // made.
        PlayTests.Steer(() => null, () => { bullets.UnionWith(Object.FindObjectsOfType<BulletView>()); return ++ticks > 150; }, shield: true);
        Assert.True(Host.Level.InGame);
        Assert.Equal(2, bullets.Count);
    }

    [Fact]
    public void TheLiftingBossDropsTheLiftedEnemiesEveryFourthAttack()
    {
        PlayTests.Home(80);
        var lifts = new List<int>();
        int attacks = 0;
        Play.Get<EnemySpawnSignal>().AddListener((spawn, step) => attacks += spawn.Type == ElementType.E8 ? 1 : 0);
        // Each time a highlight turns on, the current E8 spawn count halved is stored, once per
        // value. The final list therefore shows at which points in the spawn sequence the lifting
        // happened.
        Play.Get<HilightLongGroundSignal>().AddListener((up, enemy) => { if (up && !lifts.Contains(attacks / 2)) lifts.Add(attacks / 2); });
        PlayTests.StartLevel(80);
        PlayTests.Steer(() => null, () => attacks >= 16, shield: true);
        Assert.True(Host.Level.InGame);
        Assert.Equal(new[] { 2, 6 }, lifts);
    }
}
