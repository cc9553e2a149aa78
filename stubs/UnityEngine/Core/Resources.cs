// Stands in for Unity's Resources and TextAsset: text files (.json/.txt/.xml) and blank placeholder
// art under Engine.ResourcesPath, prefabs from the table Engine.RegisterPrefab fills; null when missing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// Unity also imports .csv, .bytes, .yaml and other extensions as TextAsset; only these
        /// three are read as text here.
        /// </summary>
        static readonly string[] TextExtensions = { ".json", ".txt", ".xml" };
        static readonly Dictionary<(string, Type), Object> _cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, string[]> _folders = new Dictionary<string, string[]>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            var prefab = Engine.Prefab(path);
            if (prefab != null)
            {
                if (type.IsInstanceOfType(prefab))
                    return prefab;
                return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
            }
            if (_cache.TryGetValue((path, type), out var cached) && cached != null)
                return cached;
            var asset = LoadFile(path, type);
            if (asset != null)
                _cache[(path, type)] = asset;
            return asset;
        }

        static Object LoadFile(string path, Type type)
        {
            var file = FindFile(path);
            if (file == null)
                return null;
            string name = Path.GetFileNameWithoutExtension(file);
            bool text = Array.IndexOf(TextExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0;
            Object asset = null;
            if (text && type.IsAssignableFrom(typeof(TextAsset)))
                asset = new TextAsset(File.ReadAllText(file));
            else if (type == typeof(Sprite))
                asset = (Object)Activator.CreateInstance(typeof(Sprite), true);
            else if (!text && type.IsAssignableFrom(typeof(Texture2D)))
                asset = (Object)Activator.CreateInstance(typeof(Texture2D), true);
            if (asset != null)
                asset.name = name;
            return asset;
        }

        // The file "path.<ext>" under the resources folder (names compared without case).
        static string FindFile(string path)
        {
            string full = Path.Combine(Engine.ResourcesPath, path.Replace('\\', '/'));
            string folder = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!_folders.TryGetValue(folder, out var files))
            {
                files = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
                Array.Sort(files, StringComparer.Ordinal);
                _folders[folder] = files;
            }
            foreach (var file in files)
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                    return file;
            }
            return null;
        }

        internal static void ClearCache()
        {
            _cache.Clear();
            _folders.Clear();
        }
    }

    public class TextAsset : Object
    {
        readonly string _text;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            _text = text ?? "";
        }

        public string text
        {
            get { return _text; }
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
