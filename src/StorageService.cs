using System;
using System.Globalization;

/// <summary>
/// The player's progress and settings under short string keys, kept by PreviewLabs.PlayerPrefs in
/// its file. Every instance (the injected singleton, those made with new, the static I) reads and
/// writes the same prefs, so they share one store. The constructor touches nothing: the prefs load
/// on first use (SoundManager makes one in a static initializer).
/// Setters take saveNow: true writes the file at once (the language, the temporary booster and a
/// cancelled social sign-in must not be lost); otherwise the value is written by the next Save(),
/// which the game calls when it loses focus and after a purchase.
/// </summary>
public class StorageService
{
    public static readonly StorageService I = new StorageService();

    public bool Exists(string key)
    {
        return PreviewLabs.PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// The stored text, or "" when the key is absent (so the typed getters below fall back to
    /// their default, as "" parses as nothing).
    /// </summary>
    public string Get(string key)
    {
        return PreviewLabs.PlayerPrefs.GetString(key);
    }

    public void Set(string key, string value, bool saveNow)
    {
        PreviewLabs.PlayerPrefs.SetString(key, value);
        if (saveNow)
        {
            Save();
        }
    }

    public int GetInt(string key, int def = 0)
    {
        int value;
        if (int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return def;
    }

    public void SetInt(string key, int value, bool saveNow)
    {
        Set(key, value.ToString(CultureInfo.InvariantCulture), saveNow);
    }

    public bool GetBool(string key, bool def = false)
    {
        bool value;
        if (bool.TryParse(Get(key), out value))
        {
            return value;
        }
        return def;
    }

    public void SetBool(string key, bool value, bool saveNow)
    {
        Set(key, value.ToString(), saveNow);
    }

    public float GetFloat(string key, float def)
    {
        float value;
        if (float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return def;
    }

    public void SetFloat(string key, float value, bool saveNow = false)
    {
        Set(key, value.ToString("R", CultureInfo.InvariantCulture), saveNow);
    }

    /// <summary>
    /// The stored time with its kind (local or UTC), or DateTime.MinValue when the key is absent.
    /// </summary>
    public DateTime GetDateTime(string key)
    {
        long value;
        if (long.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return DateTime.FromBinary(value);
        }
        return DateTime.MinValue;
    }

    public void SetDateTime(string key, DateTime value, bool saveNow = false)
    {
        Set(key, value.ToBinary().ToString(CultureInfo.InvariantCulture), saveNow);
    }

    public void Remove(string key)
    {
        PreviewLabs.PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Writes every change since the last save to the file.
    /// </summary>
    public void Save()
    {
        PreviewLabs.PlayerPrefs.Flush();
    }
}
