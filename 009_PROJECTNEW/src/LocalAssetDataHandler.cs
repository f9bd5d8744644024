/*
 * Clears the locally stored image cache whenever the theme's asset-updated timestamp differs from
 * the one saved in PlayerPrefs. CheckUpdatedTheme asks IsCacheValid, which compares the two
 * values. Any mismatch or missing value goes through UpdateTimestamp, which saves the new
 * timestamp and reports the cache invalid, so the folder is emptied once per change.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using System.IO;
using UnityEngine;

public class LocalAssetDataHandler
{
    private const string TimestampKey = "TimestampKey";

    public static void CheckUpdatedTheme()
    {
        if (IsCacheValid() == false)
        {
            ClearCacheFolder();
        }
    }

    private static bool IsCacheValid()
    {
        if (!PlayerPrefs.HasKey(TimestampKey) || string.IsNullOrEmpty(TableDataManager.ThemeData.AssetsUpdatedTimestamp))
        {
            return UpdateTimestamp();
        }

        return (TableDataManager.ThemeData.AssetsUpdatedTimestamp == PlayerPrefs.GetString(TimestampKey)) || UpdateTimestamp();
    }

    private static bool UpdateTimestamp()
    {
        if (!string.IsNullOrEmpty(TableDataManager.ThemeData.AssetsUpdatedTimestamp))
        {
            PlayerPrefs.SetString(TimestampKey, TableDataManager.ThemeData.AssetsUpdatedTimestamp);
            PlayerPrefs.Save();
        }
        // Always false, so a first run or a changed timestamp clears the cache. With an empty
        // theme timestamp nothing is saved, and every check clears it again.
        return false;
    }

    public static void ClearCacheFolder()
    {
        string folderPath = Path.Combine(Application.persistentDataPath, AppConstants.StoredImageFolder);
        if (!Directory.Exists(folderPath))
        {
            UnityLogger.Instance.Warn("Cache folder does not exist.");
            return;
        }

        // Only top-level files are deleted; subfolders stay.
        string[] files = Directory.GetFiles(folderPath);
        foreach (string file in files)
        {
            File.Delete(file);
        }
        UnityLogger.Instance.Log("Cache folder cleared.", false);
    }
}
