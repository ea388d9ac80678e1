// Stand-in for EncryptedPlayerPrefs, a save-data helper that is not in this repository: the same
// key/value behaviour on top of UnityEngine.PlayerPrefs, without encryption.
using UnityEngine;

public static class EncryptedPlayerPrefs
{
    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    /// <summary>Sets the value; saveNow writes the prefs to disk at once.</summary>
    public static void SetInt(string key, int value, bool saveNow = false)
    {
        PlayerPrefs.SetInt(key, value);
        if (saveNow)
            PlayerPrefs.Save();
    }

    /// <summary>Sets the value; saveNow writes the prefs to disk at once.</summary>
    public static void SetString(string key, string value, bool saveNow = false)
    {
        PlayerPrefs.SetString(key, value);
        if (saveNow)
            PlayerPrefs.Save();
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }
}
