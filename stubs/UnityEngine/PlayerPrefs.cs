// Unity stand-in (not the engine): PlayerPrefs kept in a JSON file "playerprefs.json" in PlayerPrefs.Folder
// (a folder the Player or a test names; default: a per-process temp folder). Written on each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly string s_Default = Path.Combine(Path.GetTempPath(), "unity-standin-prefs-" + Environment.ProcessId);
        static string s_Folder = s_Default;
        static Dictionary<string, JsonElement> s_Values;
        static readonly object s_Lock = new object();

        public static string Folder { get { return s_Folder; } set { lock (s_Lock) { s_Folder = value ?? s_Default; s_Values = null; } } }
        static string FilePath { get { return Path.Combine(s_Folder, "playerprefs.json"); } }

        internal static void Reset()
        {
            lock (s_Lock) { s_Values = null; if (s_Folder == s_Default && File.Exists(FilePath)) File.Delete(FilePath); s_Folder = s_Default; }
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, JsonElement>();
                    try { if (File.Exists(FilePath)) s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? s_Values; }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
                }
                return s_Values;
            }
        }
        static void Put(string key, object value)
        {
            // Every Set call and DeleteKey write the file at once in this stub; Unity keeps
            // changes in memory until Save is called or the application quits.
            lock (s_Lock) { Values[key] = JsonSerializer.SerializeToElement(value); Save(); }
        }
        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Values == null) return;
                Directory.CreateDirectory(s_Folder);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Values));
            }
        }
        public static void SetInt(string key, int value) { Put(key, value); }
        public static void SetString(string key, string value) { Put(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { JsonElement e; lock (s_Lock) return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { JsonElement e; lock (s_Lock) return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue; }
        public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) { if (Values.Remove(key)) Save(); } }
    }
}
