/*
 * Passes each call straight to PlayerPrefs: every getter hands its default through unchanged, and
 * every setter writes the key exactly as given.
 */
using UnityEngine;

/// <summary>
/// Saved values over PlayerPrefs; a bool is kept as 1 or 0.
/// </summary>
public static class DatabaseManager
{
    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key, float defaultValue = 0)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        // Only a stored 1 reads as true; any other number, 2 included, reads as false, and a
        // missing key falls back to the default.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
