/*
 * Wraps Unity PlayerPrefs for reading, writing and deleting preference values. Reads pass straight
 * through with default fallbacks. Writes catch PlayerPrefsException, so a failed store is logged
 * instead of thrown. The shared storeFailureReported flag limits the error-level log to the first
 * failure.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;

public static class LocalSaveHandler
{
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleateAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        try
        {
            PlayerPrefs.SetString(key, value);
        }
        catch (PlayerPrefsException storeError)
        {
            // Only the value's length goes into the log, never its content, and a null value
            // reports 0 chars.
            ReportStoreFailure(key, $"string({value?.Length ?? 0} chars)", storeError);
        }
    }

    public static void SetInt(string key, int value)
    {
        try
        {
            PlayerPrefs.SetInt(key, value);
        }
        catch (PlayerPrefsException storeError)
        {
            ReportStoreFailure(key, "int", storeError);
        }
    }

    public static void SetFloat(string key, float value)
    {
        try
        {
            PlayerPrefs.SetFloat(key, value);
        }
        catch (PlayerPrefsException storeError)
        {
            ReportStoreFailure(key, "float", storeError);
        }
    }

    /// <summary>
    /// This flag is static and is never reset, so it stays set for as long as the static class
    /// lives.
    /// </summary>
    private static bool storeFailureReported;

    private static void ReportStoreFailure(string key, string valueDescription,
        PlayerPrefsException exception)
    {
        UnityLogger.Instance.Log(
            $"LocalSaveHandler -> Could not store {valueDescription} for key {key}, value not persisted: {exception.Message}",
            true);

        // The detailed line above is logged on every failure, but the error below is logged only
        // once.
        if (storeFailureReported)
        {
            return;
        }

        storeFailureReported = true;
        UnityLogger.Instance.Error("LocalSaveHandler -> Could not store preference value");
    }
}
