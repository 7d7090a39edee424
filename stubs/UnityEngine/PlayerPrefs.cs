// Stand-in for the Unity engine (not the engine): PlayerPrefs, kept in memory and in playerprefs.txt in the working folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.txt";
        static Dictionary<string, object> prefs;

        // One line a key: escaped key, '=', type letter (i, f, s), ':', escaped value.
        static Dictionary<string, object> All
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FileName))
                    foreach (string line in File.ReadAllLines(FileName))
                    {
                        int eq = line.IndexOf('=');
                        if (eq < 0 || line.Length < eq + 3) continue;
                        string v = Uri.UnescapeDataString(line.Substring(eq + 3));
                        char type = line[eq + 1];
                        prefs[Uri.UnescapeDataString(line.Substring(0, eq))] = type == 'i' ? int.Parse(v, CultureInfo.InvariantCulture)
                            : type == 'f' ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return prefs;
            }
        }

        static T Get<T>(string key, T fallback) { return All.TryGetValue(key, out object v) && v is T t ? t : fallback; }
        /// <summary>
        /// Every set call rewrites the whole file immediately, whereas Unity keeps changes in
        /// memory until Save or a normal quit.
        /// </summary>
        static void Set(string key, object value) { All[key] = value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static bool HasKey(string key) { return All.ContainsKey(key); }
        public static void DeleteKey(string key) { All.Remove(key); Save(); }
        public static void DeleteAll() { All.Clear(); Save(); }

        public static void Save()
        {
            StringBuilder b = new StringBuilder();
            foreach (KeyValuePair<string, object> p in All)
                b.Append(Uri.EscapeDataString(p.Key)).Append('=').Append(p.Value is int ? 'i' : p.Value is float ? 'f' : 's').Append(':')
                    .Append(Uri.EscapeDataString(string.Format(CultureInfo.InvariantCulture, "{0}", p.Value))).Append('\n');
            File.WriteAllText(FileName, b.ToString());
        }
    }
}
