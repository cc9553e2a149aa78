// Replaces PreviewLabs.PlayerPrefs (a PlayerPrefs kept in the game's own file): a table of string
// keys and values, loaded from `storage.prefs` in GAME_DATA_DIR (default: the working folder) on
// first use and written back there by Flush(). Engine.Reset() drops what was not flushed, so the
// next use reads the file again, as a restarted game would.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        private const string FILE_NAME = "storage.prefs";

        private static Dictionary<string, string> _values;
        private static bool _isChanged;

        static PlayerPrefs()
        {
            Engine.Resetting += () =>
            {
                _values = null;
                _isChanged = false;
            };
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = Load();
                }
                return _values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        /// <summary>
        /// The stored text, or "" when the key is absent.
        /// </summary>
        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            _isChanged = true;
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                _isChanged = true;
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            _isChanged = true;
        }

        /// <summary>
        /// Writes the table to the file if anything changed since it was loaded or last flushed.
        /// </summary>
        public static void Flush()
        {
            if (_values == null || !_isChanged)
            {
                return;
            }

            string path = Engine.DataFile(FILE_NAME);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(_values, new JsonSerializerOptions { WriteIndented = true }));
            _isChanged = false;
        }

        private static Dictionary<string, string> Load()
        {
            string path = Engine.DataFile(FILE_NAME);
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }

            try
            {
                return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
            }
            catch (JsonException e)
            {
                Debug.LogError("PreviewLabs.PlayerPrefs: cannot read " + path + ", starting empty: " + e.Message);
                return new Dictionary<string, string>();
            }
        }
    }
}
