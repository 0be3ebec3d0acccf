// Stand-in for UnityEngine.PlayerPrefs: kept in Application.persistentDataPath/PlayerPrefs.json (read on first use,
// written by Save and when the application quits).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Values are kept with a one-letter kind, so reading a key as another type gives the default,
    /// as Unity does. This stub has no GetFloat or SetFloat.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> prefs;   // key -> [kind i/f/s, value]

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string[]> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : null;
                return prefs ??= new Dictionary<string, string[]>();
            }
        }

        static string Get(string key, string kind) => Prefs.TryGetValue(key, out var v) && v[0] == kind ? v[1] : null;
        static void Set(string key, string kind, string value) => Prefs[key] = new[] { kind, value };

        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s", value ?? "");
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteAll() => Prefs.Clear();
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
    }
}
