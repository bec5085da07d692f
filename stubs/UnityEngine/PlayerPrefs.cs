// Unity engine stand-in: PlayerPrefs, a typed key/value store saved as JSON to $UNITY_PREFS_DIR/PlayerPrefs.json (default: <temp>/pony-prefs/PlayerPrefs.json).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        /// <summary>
        /// Unity keeps PlayerPrefs in a platform store, such as the registry on Windows or a plist
        /// on macOS; this stub keeps them in one JSON file.
        /// </summary>
        static string FilePath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "pony-prefs");
                return Path.Combine(dir, "PlayerPrefs.json");
            }
        }

        /// <summary>
        /// Drop has no Unity counterpart: it forgets loaded values, so the next access rereads the
        /// file.
        /// </summary>
        internal static void Drop() => data = null;

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                try
                {
                    if (File.Exists(FilePath))
                        foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                            data[kv.Key] = kv.Value[0] == "int" ? int.Parse(kv.Value[1], CultureInfo.InvariantCulture)
                                : kv.Value[0] == "float" ? float.Parse(kv.Value[1], CultureInfo.InvariantCulture) : (object)kv.Value[1];
                }
                catch (Exception e) { Console.Error.WriteLine("PlayerPrefs: cannot read " + FilePath + ": " + e.Message); }
                return data;
            }
        }

        public static void Save()
        {
            var o = new Dictionary<string, string[]>();
            foreach (var kv in Data)
                o[kv.Key] = kv.Value is int i ? new[] { "int", i.ToString(CultureInfo.InvariantCulture) }
                    : kv.Value is float f ? new[] { "float", f.ToString("R", CultureInfo.InvariantCulture) } : new[] { "string", (string)kv.Value };
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(o));
        }

        static T Get<T>(string key, T d) => Data.TryGetValue(key, out var v) && v is T t ? t : d;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetFloat(string key, float value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.Clear();
    }
}
