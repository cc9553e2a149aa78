/*
 * Starts the game with fresh data and checks storage defaults, the first-start language choice and
 * how the stored config is kept or replaced, all through services taken from the running game.
 */
using System;
using UnityEngine;
using velrabex;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void StorageGivesTheDefaultForAnAbsentOrUnreadableValueAndSharesOneStore()
    {
        Play.Start();
        var storage = Play.Get<StorageService>();
        // An absent key gives an empty string, the default passed in, or DateTime.MinValue.
        Assert.Equal("", storage.Get("none"));
        Assert.Equal(7, storage.GetInt("none", 7));
        Assert.True(storage.GetBool("none", true));
        Assert.Equal(2.5f, storage.GetFloat("none", 2.5f));
        Assert.Equal(DateTime.MinValue, storage.GetDateTime("none"));

        // A separate StorageService writes "x" and the game's instance reads it, so both share one
        // store. "x" is no valid int, bool, float or date, so each getter falls back to its
        // default.
        new StorageService().Set("bad", "x", false);
        Assert.Equal(7, storage.GetInt("bad", 7));
        Assert.True(storage.GetBool("bad", true));
        Assert.Equal(2.5f, storage.GetFloat("bad", 2.5f));
        Assert.Equal(DateTime.MinValue, storage.GetDateTime("bad"));

        Assert.Equal(1, Play.Get<MainModel>().UnlockedLevels);
        // A new player starts with one unlocked level and a best time of 10000 on unplayed levels.
        Assert.Equal(10000f, Play.Get<MainModel>().GetLevelBestTime(3));
    }

    [Fact]
    public void TheLanguageComesFromTheSystemOnTheFirstStartOnly()
    {
        Play.Start("Spanish");
        var config = Play.Get<MainConfig>();
        Assert.Equal("es-419", Play.Get<MainModel>().CurrentLanguage);
        Assert.Equal("Sonido encendido", Localizator.Instance.Get("%txt_sound_on"));
        // Ukrainian maps to the Russian short name, and a language without its own entry, such as
        // Dutch, falls back to English.
        Assert.Equal("ru-ru", config.GetLanguageShortName(SystemLanguage.Ukrainian));
        Assert.Equal("de-de", config.GetLanguageShortName(SystemLanguage.German));
        Assert.Equal("en-us", config.GetLanguageShortName(SystemLanguage.Dutch));

        Environment.SetEnvironmentVariable("GAME_LANGUAGE", "German");
        // On later starts the stored language wins, even though the environment now asks for
        // German.
        Play.Restart();
        Assert.Equal("es-419", Play.Get<MainModel>().CurrentLanguage);
    }

    [Fact]
    public void TheStoredConfigIsUsedUnlessTheShippedOneIsNewer()
    {
        const string KEY = "app_configFileVersion";
        Play.Start();
        var storage = Play.Get<StorageService>();
        string shipped = Resources.Load<TextAsset>("config").text;
        // The first start stores the shipped config text under this key.
        Assert.Equal(shipped, storage.Get(KEY));

        const string same = "{ \"v\": 1, \"stored\": true }";
        storage.Set(KEY, same, false);
        Play.Restart();
        Assert.Equal(same, storage.Get(KEY));

        // An unparseable stored config is replaced with the shipped one when Load runs.
        storage.Set(KEY, "{ broken", false);
        Play.Get<MainConfig>().Load();
        Assert.Equal(shipped, storage.Get(KEY));
    }
}
