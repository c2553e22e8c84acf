// Stand-in for the Unity engine: PlayerPrefs kept in a JSON file named by PLAYERPREFS_FILE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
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

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Write();
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            if (Values.TryGetValue(key, out object value))
            {
                if (value is float f)
                {
                    return f;
                }
                if (value is int i)
                {
                    return i;
                }
            }
            return defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
            Write();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            Write();
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Write();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        public static void Save()
        {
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
            try
            {
                using JsonDocument document = JsonDocument.Parse(File.ReadAllText(path));
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    JsonElement element = property.Value;
                    if (element.ValueKind == JsonValueKind.String)
                    {
                        values[property.Name] = element.GetString();
                    }
                    else if (element.ValueKind == JsonValueKind.Number)
                    {
                        string raw = element.GetRawText();
                        if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && element.TryGetInt32(out int i))
                        {
                            values[property.Name] = i;
                        }
                        else
                        {
                            values[property.Name] = (float)element.GetDouble();
                        }
                    }
                }
            }
            catch (Exception e) when (e is JsonException || e is IOException || e is InvalidOperationException)
            {
                Debug.LogWarning("PlayerPrefs file " + path + " could not be read: " + e.Message);
            }
            return values;
        }

        private static void Write()
        {
            string path = FilePath;
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, object> pair in Values)
                {
                    writer.WritePropertyName(pair.Key);
                    switch (pair.Value)
                    {
                        case int i:
                            writer.WriteNumberValue(i);
                            break;
                        case float f:
                            writer.WriteRawValue(FormatFloat(f));
                            break;
                        default:
                            writer.WriteStringValue((string)pair.Value);
                            break;
                    }
                }
                writer.WriteEndObject();
            }
            File.WriteAllText(path, Encoding.UTF8.GetString(stream.ToArray()));
        }

        private static string FormatFloat(float f)
        {
            if (float.IsNaN(f) || float.IsInfinity(f))
            {
                return "0.0";
            }
            string text = f.ToString("R", CultureInfo.InvariantCulture);
            return text.IndexOfAny(new[] { '.', 'E', 'e' }) < 0 ? text + ".0" : text;
        }
    }
}
