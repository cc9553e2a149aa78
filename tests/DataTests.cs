/*
 * Checks the level data read from the Resources folder. A normal start loads levels 1 to 100, with
 * a boss on every tenth level. A corrupted file stops the load at that level with one logged
 * error. The second test copies the resources into the test's data folder, empties LevelsConfig's
 * private static list by reflection and reloads from the copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void LevelsZeroToHundredLoadAtStartAndEveryTenthHoldsItsBoss()
    {
        var log = new StringWriter();
        var console = Console.Out;
        // Console output is captured only around Play.Start, and the finally restores it even if
        // the start throws.
        Console.SetOut(log);
        try
        {
            Play.Start();
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("Loaded 100 levels", log.ToString());
        Assert.Equal(100, LevelsConfig.GetLevelsCount());
        // Level 0 also answers, with a time of 30, but it is not among the 100 counted.
        Assert.Equal(30, LevelsConfig.GetLevelDesc(0).Time);
        for (int n = 1; n <= 100; n++)
        {
            var level = LevelsConfig.GetLevelDesc(n);
            Assert.Equal(n, level.LevelNumber);
            Assert.True(level.Time > 0 && level.Steps.Count > 0, "level " + n);
            var bosses = level.Steps.SelectMany(s => s.EnemyList).Select(e => e.Type).Where(t => t.IsBoss()).Distinct();
            // Levels divisible by ten must hold exactly the boss named "B" plus n / 10 (for
            // example B3 on level 30), and the other levels hold no boss.
            Assert.Equal(n % 10 == 0 ? new[] { (ElementType)Enum.Parse(typeof(ElementType), "B" + n / 10) } : new ElementType[0], bosses);
        }
        Assert.Equal("The level 101 was not loaded!", Assert.Throws<Exception>(() => LevelsConfig.GetLevelDesc(101)).Message);
    }

    [Fact]
    public void ABrokenLevelFileStopsLoadingThereWithTheErrorLogged()
    {
        Play.Start();
        string copy = Path.Combine(Play.DataDir, "Resources");
        foreach (var file in Directory.GetFiles(Engine.ResourcesPath, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(copy, Path.GetRelativePath(Engine.ResourcesPath, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        var broken = Path.Combine(copy, "common", "levels", "level_50.json");
        // Keeping only the first 40 characters leaves level 50's JSON unreadable.
        File.WriteAllText(broken, File.ReadAllText(broken).Substring(0, 40));
        var errors = new List<string>();
        Application.logMessageReceived += (text, stack, type) =>
        {
            if (type == LogType.Error)
            {
                errors.Add(text);
            }
        };
        ((IList)typeof(LevelsConfig).GetField("_levels", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();

        Engine.ResourcesPath = copy;
        LevelsConfig.LoadLevels();
        Engine.ResourcesPath = null;

        // Levels 1 to 49 load and loading stops at 50, so 50 and everything after it are absent.
        Assert.Equal(49, LevelsConfig.GetLevelsCount());
        Assert.StartsWith("cannot load level!", Assert.Single(errors));
        Assert.Throws<Exception>(() => LevelsConfig.GetLevelDesc(50));
    }
}
