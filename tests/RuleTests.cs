/*
 * Builds small levels in code and runs them to check the spawn, step, tutorial, pause, medal and
 * screen rules. It also tests the scheme parser, the grid helpers and the interval timer on their
 * own. StartTestLevel uses reflection to put a built LevelDesc into the private static _testLevel
 * of LevelsConfig and then starts level 0. RecordSpawns then collects every spawn the
 * EnemySpawnSignal reports. Step, Enemy and Level set crystal spawning off, give each enemy one Up
 * scheme, and use a 4 s level time with a 0.3 s step time, so tick counts can be worked out from
 * the waits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using dorridor;
using PSUI;
using UnityEngine;
using velrabex;
using Xunit;

public class RuleTests
{
    static StepDesc Step(int scoreCount, params SpawnDesc[] enemies)
    {
        // Crystal spawning is blocked by default; tests that need crystals clear the flag and set
        // a crystal position themselves.
        var step = new StepDesc { ScoreCount = scoreCount, CristalSpawnBlocked = true };
        step.EnemyList.AddRange(enemies);
        return step;
    }

    static SpawnDesc Enemy(ElementType type, int chance, string up, bool resetChance = false, bool once = false, bool waitLoop = false)
    {
        var desc = new SpawnDesc { Type = type, SpawnChance = chance, IsResetChance = resetChance, Once = once, IsWaitLoop = waitLoop };
        desc.Schemes.Add(new SchemeDesc(SchemeType.Up, up));
        return desc;
    }

    static LevelDesc Level(int number, params StepDesc[] steps)
    {
        var level = new LevelDesc { LevelNumber = number, Time = 4, StepTime = 0.3f };
        level.Steps.AddRange(steps);
        return level;
    }

    static void StartTestLevel(LevelDesc level)
    {
        // A returning player on the home screen starts the test level (0), replaced by the given one.
        Play.Home();
        if (level != null)
        {
            // The level is swapped in only when one is given, so passing null runs whatever level
            // 0 already holds.
            typeof(LevelsConfig).GetField("_testLevel", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, level);
        }
        Play.Get<StartLevelSignal>().Dispatch(0);
        Host.Wait(1.25f);
    }

    static List<SpawnDesc> RecordSpawns()
    {
        var spawns = new List<SpawnDesc>();
        // Listening begins only after StartTestLevel has waited, so spawns made during that start
        // wait are not in the list.
        Play.Get<EnemySpawnSignal>().AddListener((spawn, step) => spawns.Add(spawn));
        return spawns;
    }

    [Fact]
    public void StepRollFiresTheFirstEntryWhoseRunningChanceReachesItAndResetChanceEntriesEveryTick()
    {
        var always = Enemy(ElementType.E5, 100, "1:x-2", resetChance: true);
        var first = Enemy(ElementType.E1, 50, "1:x-1");
        var second = Enemy(ElementType.E1, 50, "1:x1");
        var never = Enemy(ElementType.E5, 100, "1:x2");
        StartTestLevel(Level(0, Step(10, always, first, second, never)));
        var spawns = RecordSpawns();
        Host.Wait(3);

        // With a 0.3 s step time, 3 s holds about 10 ticks, so the reset-chance entry must appear
        // 9 to 11 times, once per tick.
        int ticks = spawns.Count(s => s == always);
        Assert.InRange(ticks, 9, 11);
        // The two 50 entries together reach 100, so every tick exactly one of them fires and both
        // show up over ten ticks; the last entry would only be reached beyond 100, so it never
        // fires.
        Assert.Equal(ticks, spawns.Count(s => s == first) + spawns.Count(s => s == second));
        Assert.Contains(first, spawns);
        Assert.Contains(second, spawns);
        Assert.DoesNotContain(never, spawns);
    }

    [Fact]
    public void CountStepLastsItsTicksAndOnceEnemiesRespawnAfterDeathUnlessWaitLoop()
    {
        var counted = Enemy(ElementType.E5, 0, "1:x0", resetChance: true);
        var once = Enemy(ElementType.E1, 0, "1:x-2", resetChance: true, once: true);
        var waitLoop = Enemy(ElementType.E1, 0, "1:x2", resetChance: true, once: true, waitLoop: true);
        var countStep = Step(0, counted);
        // Count 2 makes the first step last two ticks even though its score count is 0, so the
        // counted enemy spawns exactly twice.
        countStep.Count = 2;
        StartTestLevel(Level(0, countStep, Step(10, once, waitLoop)));
        var spawns = RecordSpawns();
        Host.Wait(4);

        Assert.Equal(2, spawns.Count(s => s == counted));
        // The once enemy spawns again after each death, giving 2 to 6 spawns in the rest of the
        // wait, while the wait-loop enemy spawns just once.
        Assert.InRange(spawns.Count(s => s == once), 2, 6);
        Assert.Equal(1, spawns.Count(s => s == waitLoop));
    }

    [Fact]
    public void ScoreStepsEndWhenEnoughCrystalsAreTakenAndZeroScoreStepsAreSkipped()
    {
        var skipped = Enemy(ElementType.E5, 0, "1:x0", resetChance: true);
        var collect = Step(3);
        collect.CristalSpawnBlocked = false;
        collect.CristalPos = Index2D.Zero;
        var last = Step(10);
        StartTestLevel(Level(0, Step(0, skipped), collect, last));
        var spawns = RecordSpawns();
        Host.Wait(2.5f);

        // No spawn at all shows that the zero-score first step was passed over, even though its
        // only enemy resets its chance on every tick.
        Assert.Empty(spawns);
        Assert.Equal(7, Host.Level.Score);
        // After crystals at the origin end the three-crystal step, the level must be on the last
        // step with a score of 7.
        Assert.Same(last, Host.Level.CurrentStepDesc);
    }

    [Fact]
    public void ASecondHitWithinTheBlastOfTheFirstKillsThePlayerOnce()
    {
        // Two enemies one tick apart come down on the standing player; ticks are 0.05 s.
        var level = Level(0, Step(10, Enemy(ElementType.E1, 100, "1/1:x0", once: true, waitLoop: true)));
        level.StepTime = 0.15f;
        StartTestLevel(level);
        int deaths = 0;
        Play.Get<PlayerDieSignal>().AddListener(player => deaths++);
        Host.Wait(1);
        Assert.False(Host.Level.InGame);
        // Both enemies reach the player, yet only one death is counted, and the level is over
        // within the second.
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void AnE10EnemyIsOnTheFieldAsAnE10()
    {
        StartTestLevel(Level(0, Step(10, Enemy(ElementType.E10, 100, "1:x0", once: true, waitLoop: true))));
        Host.Wait(0.5f);
        // Single fails if the enemy appeared more than once or with a different type.
        Assert.Equal(ElementType.E10, Host.Level.Elements.Single(e => e.Type.IsEnemy()).Type);
    }

    [Fact]
    public void TutorialStepShowsItsTutorialAndIsSkippedOnceItIsDoneLikeAnyLaterStepOfTheSameTutorial()
    {
        var move = Step(0);
        move.Tutorial = PSScreenType.TutorialMove;
        var again = Step(0);
        again.Tutorial = PSScreenType.TutorialMove;
        var last = Step(10);
        StartTestLevel(Level(0, move, again, last));
        var shown = new List<PSScreenType>();
        // The listener is added before the wait, so the first showing of the move tutorial is
        // recorded.
        Play.Get<ShowTutorialSignal>().AddListener(shown.Add);
        Host.Wait(1.5f);
        Assert.Equal("TutorialMove", Play.Top);
        Assert.Same(move, Host.Level.CurrentStepDesc);

        // Pressing up completes the move tutorial; the second TutorialMove step is then skipped
        // without being shown again, and the level reaches the last step.
        Host.Key(KeyCode.UpArrow);
        Host.Wait(0.7f);
        Assert.Equal(new[] { PSScreenType.TutorialMove }, shown);
        Assert.Same(last, Host.Level.CurrentStepDesc);
        Assert.Equal("HUDScreen", Play.Top);
    }

    [Fact]
    public void SchemeFormsGiveEdgeCellsRowWaitsAndInwardDirections()
    {
        var level = new LevelController();
        var spawn = new SpawnDesc();
        spawn.Schemes.Add(new SchemeDesc(SchemeType.Up, "101/01:x-1"));
        spawn.Schemes.Add(new SchemeDesc(SchemeType.Left, "1:y2"));
        spawn.Schemes.Add(new SchemeDesc(SchemeType.Bottom, "1:x0:y-2"));
        spawn.Schemes.Add(new SchemeDesc(SchemeType.Right, "1:r"));
        var configs = SpawnHelper.SpawnExecute(spawn, level).ToList();

        // "101/01:x-1" on Up gives (-1,3) and (1,3) from the first row and (0,3) from the second
        // row with wait 1. "1:y2" on Left gives (-3,2), and "1:x0:y-2" on Bottom gives (0,-2).
        // Directions point away from the side: Up to Bottom, Left to Right, Bottom to Up and Right
        // to Left.
        Assert.Equal(new[] { new Index2D(-1, 3), new Index2D(1, 3), new Index2D(0, 3), new Index2D(-3, 2), new Index2D(0, -2) },
            configs.Take(5).Select(c => c.position));
        Assert.Equal(new[] { 0, 0, 1, 0, 0 }, configs.Take(5).Select(c => c.wait));
        Assert.Equal(new[] { Side2D.Bottom, Side2D.Bottom, Side2D.Bottom, Side2D.Right, Side2D.Up, Side2D.Left }, configs.Select(c => c.direction));
        // The cells of one scheme share a spawn group id, and the next scheme gets a different id.
        Assert.Single(configs.Take(3).Select(c => c.spawnGroupId).Distinct());
        Assert.NotEqual(configs[0].spawnGroupId, configs[3].spawnGroupId);
        // The "r" form takes its cell from the level's free positions.
        Assert.Contains(configs[5].position, level.GetFreePositions());
        // An x without a number fails to parse.
        Assert.Throws<FormatException>(() => new SchemeDesc(SchemeType.Up, "1:x"));

        // Without x the first row starts at random where the longest row fits, and later rows line up under it.
        for (int seed = 0; seed < 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            var random = new SpawnDesc();
            random.Schemes.Add(new SchemeDesc(SchemeType.Random, "1/111"));
            var rows = SpawnHelper.SpawnExecute(random, level).ToList();
            // The side is recovered by inverting the direction; cells lie on the edge at 3 for Up
            // and Right and at -3 for Bottom and Left.
            var side = rows[0].direction.Invert();
            var along = rows.Select(c => side == Side2D.Up || side == Side2D.Bottom ? c.position.X : c.position.Y).ToList();
            var edge = rows.Select(c => side == Side2D.Up || side == Side2D.Bottom ? c.position.Y : c.position.X).Distinct().Single();
            Assert.Equal(side == Side2D.Up || side == Side2D.Right ? 3 : -3, edge);
            Assert.Equal(along[0], along[1]);
            // The first cell of the one-cell row lines up with the first cell of the three-cell
            // row, and the three-cell row's last cell stays within -2..2. Only the second row
            // waits one step.
            Assert.InRange(along[3], -2, 2);
            Assert.Equal(new[] { 0, 1, 1, 1 }, rows.Select(c => c.wait));
        }
    }

    [Fact]
    public void Index2DNeighboursAndSide2DInversionAgreeWithTheSchemeSides()
    {
        var cell = new Index2D(1, -1);
        // For (1,-1), CloseRange lists top, bottom, left and right in that order; Top adds one to
        // Y, and None leaves the cell unchanged.
        Assert.Equal(new[] { new Index2D(1, 0), new Index2D(1, -2), new Index2D(0, -1), new Index2D(2, -1) }, cell.CloseRange);
        Assert.Equal(new Index2D(1, 0), cell[Side2D.Top]);
        Assert.Equal(cell, cell[Side2D.None]);
        Assert.Equal(Side2D.Up, Side2D.Top);
        Assert.Equal(new[] { Side2D.Bottom, Side2D.Up, Side2D.Right, Side2D.Left, Side2D.None },
            new[] { Side2D.Top, Side2D.Bottom, Side2D.Left, Side2D.Right, Side2D.None }.Select(s => s.Invert()));
        // Random sides are cast from 0..3, and scheme sides are parsed by name.
        var sides = new[] { Side2D.Up, Side2D.Bottom, Side2D.Left, Side2D.Right };
        Assert.Equal(sides, Enumerable.Range(0, 4).Select(i => (Side2D)i));
        // SchemeType values 0..3 parse by name to those same sides, so the two enums have to keep
        // the same order.
        Assert.Equal(sides, Enumerable.Range(0, 4).Select(i => ((SchemeType)i).ToString().ParseEnum<Side2D>()));
    }

    [Fact]
    public void InvokeRepiterCallsEachIntervalKeepsElapsedTimeOverAPauseAndSkipsWaitedSteps()
    {
        Play.Start();
        int calls = 0;
        var repiter = new InvokeRepiter();
        repiter.Start(() => calls++, 0.5f);
        // The interval is 0.5 s, so there is no call at 0.45 s and one call by 0.55 s.
        Host.Wait(0.45f);
        Assert.Equal(0, calls);
        Host.Wait(0.1f);
        Assert.Equal(1, calls);

        Host.Wait(0.2f);
        // The timer is paused 0.25 s into its second interval. After the 1 s pause, 0.15 s more
        // makes 0.40 s and brings no call, and 0.1 s more reaches 0.5 s and fires. This shows the
        // pause time is not counted.
        repiter.Pause();
        Host.Wait(1);
        repiter.UnPause();
        Host.Wait(0.15f);
        Assert.Equal(1, calls);
        Host.Wait(0.1f);
        Assert.Equal(2, calls);

        // WaitStep(2) skips two intervals, so the next call comes after 1.5 s rather than 0.5 s:
        // none at 1.05 s, one by 1.55 s.
        repiter.WaitStep(2);
        Host.Wait(1.05f);
        Assert.Equal(2, calls);
        Host.Wait(0.5f);
        Assert.Equal(3, calls);

        repiter.Stop();
        Host.Wait(1);
        Assert.Equal(3, calls);
    }

    [Fact]
    public void PauseIsIgnoredOutsideALevelOrWhenRepeatedAndItsStatesKeepScreenAndInput()
    {
        StartTestLevel(null);
        var pause = Play.Get<ApplicationPauseSignal>();
        var touch = Play.Get<TouchInput>();
        var level = Host.Level;
        Assert.True(level.InGame);

        pause.Dispatch(PauseState.Pause);
        // The second pause request is ignored, so the pause screen stays over the HUD, input is
        // locked, and level time stops.
        pause.Dispatch(PauseState.PauseWithoutScreen);
        Host.Wait(0.5f);
        float time = level.Time;
        Assert.Equal(new[] { "PauseScreen", "HUDScreen" }, Play.Screens);
        Assert.True(level.IsPause);
        Assert.False(touch.IsTouchActive);
        Host.Wait(1);
        Assert.Equal(time, level.Time);

        // The repeated request changed nothing, so resuming hides the pause screen and waits for it.
        pause.Dispatch(PauseState.UnPause);
        Host.Wait(0.5f);
        Assert.Equal("HUDScreen", Play.Top);
        // Resuming first hides the pause screen; the level stays paused until the hide has
        // finished, which takes under 0.8 s in total.
        Assert.True(level.IsPause);
        Host.Wait(0.3f);
        Assert.False(level.IsPause);
        Assert.True(touch.IsTouchActive);

        pause.Dispatch(PauseState.PauseWithoutScreen);
        Host.Wait(Host.FRAME);
        Assert.Equal("HUDScreen", Play.Top);
        Assert.True(level.IsPause);
        Assert.False(touch.IsTouchActive);
        pause.Dispatch(PauseState.UnPause);
        // Without a pause screen, resuming is immediate and input returns in the same call.
        Assert.False(level.IsPause);
        Assert.True(touch.IsTouchActive);

        // This state shows the pause screen but leaves touch input active.
        pause.Dispatch(PauseState.PauseWithoutInputLock);
        Host.Wait(Host.FRAME);
        Assert.Equal("PauseScreen", Play.Top);
        Assert.True(level.IsPause);
        Assert.True(touch.IsTouchActive);
        pause.Dispatch(PauseState.UnPause);
        Host.Wait(0.8f);
        Assert.False(level.IsPause);

        // After a loss the level is no longer running, so a pause request shows no screen.
        Play.Get<StopLevelSignal>().Dispatch(StopLevelType.Lose);
        Host.Wait(1);
        pause.Dispatch(PauseState.Pause);
        Host.Wait(Host.FRAME);
        Assert.DoesNotContain("PauseScreen", Play.Screens);
    }

    [Fact]
    public void MedalsFollowTheGoldTimeAndAWinScoresOnlyTheMedalsNotEarnedBefore()
    {
        Play.Home();
        var model = Play.Get<MainModel>();
        // With a gold time of 20, times up to 20 get three medals, up to 30 two, up to 40 one, and
        // anything slower none.
        Assert.Equal(new[] { 3, 2, 2, 1, 1, 0 }, new[] { 20f, 20.01f, 30f, 30.01f, 40f, 40.01f }.Select(t => model.GetMedalCount(t, 20)));
        // An unplayed level has the default best time of 10000, which earns no medals.
        Assert.Equal(0, model.GetMedalCount(model.GetLevelBestTime(5), 40));

        var collect = Step(10);
        collect.CristalSpawnBlocked = false;
        collect.CristalPos = Index2D.Zero;
        // Level 3 sits at index 2 of the private static level list, and the test replaces it with
        // a crystal-collecting level.
        var levels = (List<LevelDesc>)typeof(LevelsConfig).GetField("_levels", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        levels[2] = Level(3, collect);
        model.UnlockedLevels = 3;
        // A best time of 7 is stored beforehand, so part of the medals count as earned already and
        // the faster run replaces that time.
        model.SetLevelBestTime(3, 7);
        Play.Get<StartLevelSignal>().Dispatch(3);
        Host.Wait(5);
        Assert.Equal("GameoverScreen", Play.Top);
        Assert.Equal(Host.Level.Time, model.GetLevelBestTime(3));
        Assert.InRange(Host.Level.Time, 2.9f, 4);
        // The win adds 10 + 20, not the full medal value, because medals earned before are not
        // scored again.
        Assert.Equal(10 + 20, model.Score);
        Assert.Equal(4, model.UnlockedLevels);
        Assert.Equal(3, Host.Level.MaxCompletedLevel);
        Assert.Equal(1, model.GetGoldMedalsCount());
    }

    [Fact]
    public void AnOverlayLiesOverTheShownScreensAndAnyOtherScreenReplacesThemAll()
    {
        Play.Home();
        PSManager.I.ShowScreen(PSScreenType.ShopScreen);
        PSManager.I.ShowScreen(PSScreenType.BuyDialogScreen);
        Host.Wait(Host.FRAME);
        // An overlay stacks on top of the screens already shown, and hiding it uncovers them.
        Assert.Equal(new[] { "BuyDialogScreen", "ShopScreen", "HomeScreen" }, Play.Screens);
        PSManager.I.HideScreen();
        Host.Wait(Host.FRAME);
        Assert.Equal(new[] { "ShopScreen", "HomeScreen" }, Play.Screens);
        PSManager.I.ShowScreen(PSScreenType.OptionsScreen);
        Host.Wait(Host.FRAME);
        // A non-overlay screen replaces the whole stack.
        Assert.Equal(new[] { "OptionsScreen" }, Play.Screens);
        // A screen is made under the UI root, so its views are injected in Awake, before it can be hidden.
        PSManager.I.ShowScreen(PSScreenType.HUDScreen);
        Assert.NotNull(PSManager.I.GetComponentInChildren<HUDScreen>().KeyEscapeSignal);
    }
}
