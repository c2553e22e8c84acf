// Stand-in for the Unity engine: PlayerPrefs kept in a JSON file named by PLAYERPREFS_FILE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;

        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "pool-playerprefs.json") : path;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        }

        /// <summary>
        /// Every SetInt, SetFloat and DeleteAll rewrites the whole file at once, whereas Unity
        /// keeps changes in memory until PlayerPrefs.Save or a normal quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Write();
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
            Write();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        internal static void Unload()
        {
            s_Values = null;
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = Load();
                }
                return s_Values;
            }
        }

        private static Dictionary<string, object> Load()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path))
            {
                return values;
            }
            using JsonDocument document = JsonDocument.Parse(File.ReadAllText(path));
            foreach (JsonProperty property in document.RootElement.EnumerateObject())
            {
                JsonElement element = property.Value;
                if (element.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && element.TryGetInt32(out int i))
                {
                    values[property.Name] = i;
                }
                else
                {
                    values[property.Name] = (float)element.GetDouble();
                }
            }
            return values;
        }

        private static void Write()
        {
            using FileStream stream = File.Create(FilePath);
            using Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true });
            writer.WriteStartObject();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                writer.WritePropertyName(pair.Key);
                if (pair.Value is int i)
                {
                    writer.WriteNumberValue(i);
                }
                else
                {
                    string text = ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
                    writer.WriteRawValue(text.IndexOfAny(new[] { '.', 'E', 'e' }) < 0 ? text + ".0" : text);
                }
            }
            writer.WriteEndObject();
        }
    }
}
