// Stand-in for Unity's engine (UnityEngine): PlayerPrefs, kept in memory, read from a text file at
// first use and written to it on Save (one "type key value" line each).
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every preference in one dictionary, loaded lazily by Store. A key holds whichever type
    /// was set last, so a getter of another type returns its default.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> store;
        static string path = "playerprefs.txt";

        // Stand-in API: the file the store is read from and saved to; setting it forgets the store.
        public static string FilePath
        {
            get { return path; }
            set { path = value; store = null; }
        }

        static Dictionary<string, object> Store
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, object>();
                if (!File.Exists(path)) return store;
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split(' ', 3);
                    if (parts.Length < 3) continue;
                    if (parts[0] == "int") store[parts[1]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                    else if (parts[0] == "float") store[parts[1]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                    else store[parts[1]] = parts[2].Replace("\\n", "\n");
                }
                return store;
            }
        }

        public static bool HasKey(string key) { return Store.ContainsKey(key); }
        public static void DeleteAll() { Store.Clear(); }
        public static void SetInt(string key, int value) { Store[key] = value; }
        public static void SetFloat(string key, float value) { Store[key] = value; }
        public static void SetString(string key, string value) { Store[key] = value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Store.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Store.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Store.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Store)
            {
                if (pair.Value is int i) lines.Add("int " + pair.Key + " " + i.ToString(CultureInfo.InvariantCulture));
                else if (pair.Value is float f) lines.Add("float " + pair.Key + " " + f.ToString("R", CultureInfo.InvariantCulture));
                else lines.Add("string " + pair.Key + " " + ((string)pair.Value).Replace("\n", "\\n"));
            }
            // The file is written only here, whereas Unity also saves PlayerPrefs when the
            // application quits.
            File.WriteAllLines(path, lines);
        }
    }
}
