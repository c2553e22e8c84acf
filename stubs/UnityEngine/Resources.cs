// Stand-in for the Unity engine: Resources registry, TextAsset and JsonUtility over System.Text.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; set; } = "";
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            s_Assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (s_Assets.TryGetValue(path, out Object asset) && !Object.IsNull(asset))
            {
                if (asset is T match)
                {
                    return match;
                }
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)))
                {
                    return go.GetComponent(typeof(T)) as T;
                }
                return null;
            }
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                foreach (string extension in new[] { ".json", ".txt" })
                {
                    if (File.Exists(basePath + extension))
                    {
                        return (T)(Object)new TextAsset(File.ReadAllText(basePath + extension)) { name = Path.GetFileName(path) };
                    }
                }
            }
            return null;
        }

        internal static void Clear()
        {
            s_Assets.Clear();
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, s_Options);
        }

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
        }

        private static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                ICustomAttributeProvider member = info.Properties[i].AttributeProvider;
                if (member is PropertyInfo || (member is FieldInfo field && field.IsDefined(typeof(NonSerializedAttribute))))
                {
                    info.Properties.RemoveAt(i);
                }
            }
        }
    }
}
