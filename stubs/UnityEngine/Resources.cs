// Stand-in for the Unity engine: Resources registry, TextAsset and JsonUtility over System.Text.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> s_Assets = new Dictionary<string, GameObject>();

        public static void Register(string path, GameObject asset)
        {
            s_Assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (s_Assets.TryGetValue(path, out GameObject asset))
            {
                return asset.GetComponent(typeof(T)) as T;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) : null;
        }

        internal static void Clear()
        {
            s_Assets.Clear();
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Unlike Unity's JsonUtility, this also fills public properties and leaves private fields
        /// marked SerializeField empty.
        /// </summary>
        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, s_Options);
        }
    }
}
