/*
 * Plays levels through the same input a player gives: keys, swipes and taps all go through Host,
 * and time moves only through Host.Wait. Home and StartLevel put a returning player into a level,
 * and WaitFor polls a condition. Steer rolls the first player toward a target element one key at a
 * time until a done check holds. Collect and the boss tests use it to gather crystals or chase
 * enemies without knowing the layout.
 */
using System;
using System.Linq;
using dorridor;
using UnityEngine;
using velrabex;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// A returning player on the home screen with levels 1..unlocked open.
    /// </summary>
    internal static void Home(int unlocked)
    {
        Play.Home();
        // The unlocked count is set after the start has loaded the stored progress, so this value
        // replaces it.
        Play.Get<MainModel>().UnlockedLevels = unlocked;
    }

    internal static void StartLevel(int n)
    {
        Play.Get<StartLevelSignal>().Dispatch(n);
        // Two seconds give the level time to open before the test goes on.
        Host.Wait(2);
    }

    internal static bool WaitFor(Func<bool> condition, float seconds = 10)
    {
        // The condition is polled every 0.1 s for up to the given number of seconds. The check
        // after the loop catches a condition that became true on the last wait.
        for (float t = 0; t < seconds && !condition(); t += 0.1f)
        {
            Host.Wait(0.1f);
        }
        return condition();
    }

    /// <summary>
    /// Rolls the first player with the arrow keys toward the element target picks (across a moving
    /// enemy's path) until done; with shield it keeps the BR1 booster on from the HUD.
    /// </summary>
    internal static void Steer(Func<IGameElement> target, Func<bool> done, bool shield = false)
    {
        var level = Host.Level;
        // The loop is capped at 400 steps, so an unreachable target ends it instead of hanging. It
        // also stops when the level ends or the done check holds.
        for (int i = 0; i < 400 && level.InGame && !done(); i++)
        {
            // Tapping once less than a second is left renews the booster before it runs out.
            if (shield && level.BoosterSeconds < 1)
            {
                Host.Tap("_buttonBooster1");
            }
            var player = level.SpawnedPlayers.FirstOrDefault();
            var goal = target();
            // No key is pressed while the player is rolling, while there is no target, or while
            // the player already stands on the target; each of these cases waits 0.1 s instead.
            if (player == null || goal == null || player.IsMoving || player.GetPosition() == goal.GetPosition())
            {
                Host.Wait(0.1f);
                continue;
            }
            Index2D a = player.GetPosition(), b = goal.GetPosition();
            // For a target moving up or down, the player rolls along X until the columns match and
            // then along Y. For any other target it rolls along Y, and along X only once the rows
            // match. Example: player (0, 0), target (2, 1) moving Up: the columns differ, so
            // RightArrow.
            bool alongX = goal.Direction == Side2D.Up || goal.Direction == Side2D.Bottom ? a.X != b.X : a.Y == b.Y;
            Host.Key(alongX ? (b.X > a.X ? KeyCode.RightArrow : KeyCode.LeftArrow) : (b.Y > a.Y ? KeyCode.UpArrow : KeyCode.DownArrow));
            Host.Wait(0.2f);
        }
    }

    internal static void Collect(int left = 0, bool shield = false)
    {
        var level = Host.Level;
        // Each step targets the first crystal still on the board. The score counts down the
        // crystals left, so the loop stops once it reaches left.
        Steer(() => level.Elements.FirstOrDefault(e => e.Type == ElementType.SPH), () => level.Score <= left, shield);
    }

    static void Move(KeyCode key)
    {
        Host.Key(key);
        // 0.3 s lets a single roll finish before the next input.
        Host.Wait(0.3f);
    }

    [Fact]
    public void KeysAndSwipesRollThePlayerACellTheBorderStopsItAndTenCrystalsWin()
    {
        Home(1);
        StartLevel(0);
        var level = Host.Level;
        var player = level.SpawnedPlayers.Single();
        int blocked = 0;
        Play.Get<BlockMovePlayerSignal>().AddListener(() => blocked++);
        StopLevelType? stop = null;
        Play.Get<StopLevelSignal>().AddListener(t => stop = t);

        Move(KeyCode.RightArrow);
        Host.Swipe(0, 300);
        Host.Wait(0.3f);
        // Right, then an upward swipe, rolls one cell each, giving (1, 1).
        Assert.Equal(new Index2D(1, 1), player.GetPosition());
        // A mostly sideways swipe with a small vertical part still rolls one cell left, to (0, 1);
        // Up then gives (0, 2).
        Host.Swipe(-300, 40);
        Host.Wait(0.3f);
        Move(KeyCode.UpArrow);
        Assert.Equal(new Index2D(0, 2), player.GetPosition());
        // Grid X maps to the local x axis and grid Y to the local z axis, one unit per cell.
        Assert.Equal(0, player.transform.localPosition.x, 0.01);
        Assert.Equal(2, player.transform.localPosition.z, 0.01);
        Assert.Equal(0, blocked);
        // Row 2 is at the border, so this roll is refused: the position stays and the block signal
        // fires once.
        Move(KeyCode.UpArrow);
        Assert.Equal(new Index2D(0, 2), player.GetPosition());
        Assert.Equal(1, blocked);

        Assert.True(WaitFor(() => level.Elements.Any(e => e.Type == ElementType.SPH)));
        var sphere = level.Elements.Single(e => e.Type == ElementType.SPH).GetPosition();
        // The crystal appears within two cells of the centre and not on the player's cell.
        Assert.True(Math.Abs(sphere.X) <= 2 && Math.Abs(sphere.Y) <= 2 && sphere != player.GetPosition());
        Collect(9);
        Assert.Equal(9, level.Score);
        Assert.True(level.InGame);
        Collect();
        Assert.Equal(StopLevelType.Win, stop);
        Assert.True(level.IsWin);
        Assert.False(level.InGame);
    }

    [Fact]
    public void LevelOneTeachesMoveCrystalAndEnemyThenItsEnemyKillsAStandingPlayer()
    {
        // A new start with no progress opens level one and its tutorials.
        Play.Start();
        var level = Host.Level;
        foreach (var tutorial in new[] { "TutorialMove", "TutorialCristal", "TutorialEnemy" })
        {
            Assert.True(WaitFor(() => Play.Top == tutorial), tutorial);
            Assert.True(level.IsPause);
            Host.Wait(1.2f);
            Host.Key(KeyCode.DownArrow);
            Host.Wait(0.1f);
            Assert.NotEqual(tutorial, Play.Top);
            Assert.False(level.IsPause);
        }
        Assert.Equal("HUDScreen", Play.Top);
        // The first key rolled the player down; the crystal tutorial set it upright in the middle again, so one
        // more roll down turns it by -90 degrees.
        var player = level.SpawnedPlayers.Single();
        Move(KeyCode.DownArrow);
        Quaternion q = player.transform.rotation, down = Quaternion.Euler(-90, 0, 0);
        // Equal rotations give a quaternion dot product of ±1, so its absolute value is checked
        // against 1.
        Assert.InRange(Math.Abs(q.x * down.x + q.y * down.y + q.z * down.z + q.w * down.w), 0.999, 1.001);
        Assert.Equal(new Index2D(0, 1), level.Elements.Single(e => e.Type == ElementType.SPH).GetPosition());
        var enemy = level.Elements.Single(e => e.Type == ElementType.E1);
        Assert.Equal(0, enemy.GetPosition().X);
        Assert.Equal(Side2D.Bottom, enemy.Direction);

        StopLevelType? stop = null;
        Play.Get<StopLevelSignal>().AddListener(t => stop = t);
        // The enemy reaches the standing player within 5 s, so the level is lost and the player is
        // removed.
        Assert.True(WaitFor(() => stop != null, 5));
        Assert.Equal(StopLevelType.Lose, stop);
        Assert.Empty(level.SpawnedPlayers);
    }

    [Fact]
    public void CrystalAndEnemyTutorialsThatCloseOnTheirOwnLeaveTheRestartedLevelPlayable()
    {
        Play.Start();
        var level = Host.Level;
        Assert.True(WaitFor(() => Play.Top == "TutorialMove"));
        Host.Wait(1.2f);
        // Only the move tutorial gets a key. The crystal tutorial is never answered and closes on
        // its own, and then the enemy tutorial shows.
        Host.Key(KeyCode.UpArrow);
        Assert.True(WaitFor(() => Play.Top == "TutorialEnemy"));
        Assert.True(WaitFor(() => Play.Top == "HUDScreen"));
        Assert.True(WaitFor(() => Play.Top == "GameoverLoseScreen"));
        Host.Wait(1);
        Assert.True(Host.Tap("_buttonAgain"));
        // Again restarts level one, which shows the move tutorial again.
        Assert.True(WaitFor(() => Play.Top == "TutorialMove"));
        var closed = new System.Collections.Generic.List<PSUI.PSScreenType>();
        Play.Get<CloseTutorialSignal>().AddListener(closed.Add);
        Host.Wait(1.2f);
        Host.Key(KeyCode.UpArrow);
        Host.Wait(0.4f);
        // The key closes only the move tutorial. No screen is left above the level, the player
        // stands at (0, 1) and the game has not asked to quit.
        Assert.Equal(new[] { PSUI.PSScreenType.TutorialMove }, closed);
        Assert.Empty(Play.Screens);
        Assert.Equal(new Index2D(0, 1), level.SpawnedPlayers.Single().GetPosition());
        Assert.False(Engine.QuitRequested);
    }

    [Fact]
    public void BoosterTutorialOnLevelTwoGivesFiveSecondsInWhichEnemiesCrashOnThePlayer()
    {
        Home(2);
        StartLevel(2);
        var level = Host.Level;
        Assert.True(WaitFor(() => Play.Top == "Tutorial2Screen"));
        Assert.True(level.IsPause);
        Assert.True(Host.Tap("_buttonBooster1"));
        Host.Wait(0.1f);
        Assert.Equal("HUDScreen", Play.Top);
        Assert.False(level.IsPause);
        Assert.Equal(ElementType.BR1, level.CurrentBooster);
        // The booster lasts five seconds: it is still on at 4.8 s and off by 5.2 s.
        Host.Wait(4.7f);
        Assert.Equal(ElementType.BR1, level.CurrentBooster);
        Host.Wait(0.4f);
        Assert.Equal(ElementType.NONE, level.CurrentBooster);

        IGameElement goal = null;
        // The first enemy found is kept as the goal, and the steering is done once that enemy
        // leaves the board.
        Steer(() => goal = goal ?? level.Elements.FirstOrDefault(e => e.Type.IsEnemy()), () => goal != null && !level.Elements.Contains(goal), shield: true);
        Host.Wait(0.2f);
        // The enemy crashed against the shielded player, which is still alive and still in the
        // level.
        Assert.True(((EnemyView)goal).IsCrashed);
        Assert.True(level.InGame);
        Assert.Single(level.SpawnedPlayers);
    }
}
