// Stand-in for Unity's PlayerPrefs: a dictionary saved to a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefsException : System.Exception { public PlayerPrefsException(string error) : base(error) { } }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string FilePath { get { return Path.Combine(Host.PersistentDataPath, "playerprefs.json"); } }

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            var raw = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath));
            foreach (var p in raw)
                values[p.Key] = p.Value[0] == "i" ? int.Parse(p.Value[1]) : p.Value[0] == "f" ? float.Parse(p.Value[1], System.Globalization.CultureInfo.InvariantCulture) : (object)p.Value[1];
        }
        public static void Save()
        {
            Directory.CreateDirectory(Host.PersistentDataPath);
            var raw = values.ToDictionary(p => p.Key, p => new[] { p.Value is int ? "i" : p.Value is float ? "f" : "s", p.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString() });
            File.WriteAllText(FilePath, JsonSerializer.Serialize(raw));
        }
        /// <summary>
        /// Every SetInt, SetFloat and SetString writes the whole file at once, and DeleteKey and
        /// DeleteAll do too, whereas Unity keeps such changes in memory until Save is called or the
        /// application quits.
        /// </summary>
        static void Set(string key, object value) { values[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }

        /// <summary>For the host's `prefs` command.</summary>
        public static IEnumerable<KeyValuePair<string, object>> All() { return values.OrderBy(p => p.Key, System.StringComparer.Ordinal).ToList(); }
    }
}
