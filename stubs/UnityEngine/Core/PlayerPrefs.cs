// Stands in for Unity's PlayerPrefs: int, float and string values kept in the file unity.prefs
// in GAME_DATA_DIR (default: the working folder), written by Save().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps these values in a platform store, such as the registry on Windows. Here they
        /// live in one tab-separated text file, with one line per entry giving its type, key and
        /// value.
        /// </summary>
        const string FileName = "unity.prefs";

        static Dictionary<string, object> _values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                    _values = Load();
                return _values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }

        public static void Save()
        {
            if (_values == null)
                return;
            var text = new StringBuilder();
            foreach (var pair in _values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            var path = Engine.DataFile(FileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text.ToString());
        }

        static Dictionary<string, object> Load()
        {
            var values = new Dictionary<string, object>();
            var path = Engine.DataFile(FileName);
            if (!File.Exists(path))
                return values;
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i))
                    values[key] = i;
                else if (parts[0] == "f" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var f))
                    values[key] = f;
                else if (parts[0] == "s")
                    values[key] = value;
            }
            return values;
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }

        internal static void Reset()
        {
            _values = null;
        }
    }
}
