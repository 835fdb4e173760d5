// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a file under Application.persistentDataPath. Not the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        // Loaded on first use and again whenever the data path has changed.
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                values = new Dictionary<string, object>();
                if (File.Exists(loadedFrom))
                    foreach (var line in File.ReadAllLines(loadedFrom))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3 || (p[0] != "s" && p[0] != "f")) continue;
                        var (key, text) = (Uri.UnescapeDataString(p[1]), Uri.UnescapeDataString(p[2]));
                        values[key] = p[0] == "f" ? float.Parse(text, CultureInfo.InvariantCulture) : (object)text;
                    }
                return values;
            }
        }

        internal static void Unload() => values = null;

        public static void Save()
        {
            var lines = Values.Select(kv => string.Join("\t", kv.Value is float ? "f" : "s",
                Uri.EscapeDataString(kv.Key), Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>
        /// Every set writes the file at once in this stub; Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
    }
}
