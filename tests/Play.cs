using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does (its scene, its prefab table, its frames and input), as a
/// new process would: the engine and the game's static state are new, the data folder is kept only
/// for a restart.
/// </summary>
public static class Play
{
    public static string DataDir { get; private set; }

    public static void Start(string language = "English")
    {
        DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataDir);
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", language);
        Launch();
    }

    /// <summary>
    /// A returning player on the home screen: the first start makes the progress.
    /// </summary>
    public static void Home()
    {
        Start();
        Restart();
        Host.Wait(2.5f);
    }

    public static T Get<T>()
    {
        return velrabex.MainContext.InjectionBinder.GetInstance<T>();
    }

    /// <summary>
    /// Closes the game as a phone does (it loses focus first, so it saves) and starts it again.
    /// </summary>
    public static void Restart()
    {
        Engine.SetFocus(false);
        Launch();
    }

    private static void Launch()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Engine.Reset();
        // A new process: the game's static state as a fresh start leaves it.
        Clear(typeof(LevelsConfig), "_levels");
        Set(typeof(LevelsConfig), "_testLevel", new LevelDesc());
        Set(typeof(velrabex.PauseCommand), "_isPaused", false);
        Set(typeof(velrabex.PauseCommand), "_lastState", velrabex.PauseState.UnPause);
        Set(typeof(SoundManager), "_instance", null);
        Clear(typeof(SoundManager), "_sources");
        Set(typeof(MusicManager), "_current", null);
        Set(typeof(MusicManager), "_isMute", false);
        Clear(typeof(MusicManager), "_players");
        Clear(typeof(MusicManager), "_freeSources");
        Set(typeof(velrabex.Localizator), "_instance", null);
        UnityEngine.Random.InitState(7);
        Scene.Load();
        Host.Wait(Host.FRAME);
    }

    private static void Set(Type type, string name, object value)
    {
        type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    private static void Clear(Type type, string name)
    {
        ((System.Collections.IList)type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    /// <summary>
    /// The screens shown, top first.
    /// </summary>
    public static string[] Screens
    {
        get { return Host.Screens().Select(t => t.name).ToArray(); }
    }

    public static string Top
    {
        get { return Screens.FirstOrDefault(); }
    }
}
