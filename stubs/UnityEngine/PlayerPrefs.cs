// Stands in for Unity's PlayerPrefs: saved values kept in a file under
// Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values()
        {
            string file = Path.Combine(Application.persistentDataPath, "prefs.txt");
            if (loadedFrom != file)
            {
                loadedFrom = file;
                values = new Dictionary<string, string>();
                foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                {
                    string[] parts = line.Split('\t', 2);
                    values[parts[0]] = parts[1];
                }
            }
            return values;
        }

        /// <summary>
        /// Each set rewrites the whole file at once, where Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            Values()[key] = value;
            var lines = new List<string>();
            foreach (var pair in values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            File.WriteAllLines(loadedFrom, lines);
        }

        static string Get(string key) => Values().TryGetValue(key, out string value) ? value : null;

        public static int GetInt(string key, int defaultValue = 0) => Get(key) == null ? defaultValue : int.Parse(Get(key), CultureInfo.InvariantCulture);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key) == null ? defaultValue : float.Parse(Get(key), CultureInfo.InvariantCulture);
        public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Values().Clear();
            File.Delete(loadedFrom);
        }
    }
}
