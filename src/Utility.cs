using System.Collections.Generic;
using UnityEngine;

public static class Utility
{
    /// <summary>
    /// Shuffles the list in place and returns it.
    /// </summary>
    public static List<T> Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
        return list;
    }

    /// <summary>
    /// The value under key, or the type's default when the key is missing.
    /// </summary>
    public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
    {
        TValue value;
        dictionary.TryGetValue(key, out value);
        return value;
    }

    public static float DeviceAspectRatio()
    {
        return (float)Screen.width / Screen.height;
    }
}
