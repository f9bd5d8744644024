/*
 * Loads the build settings once from a JSON text resource, caches them in a static field and then
 * runs the caller's callback; a missing file or invalid JSON falls back to a new BuildConfig with
 * default field values.
 */
using System;
using Newtonsoft.Json;
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;

public class BuildConfig
{
    public bool isDebugLogEnabled;
    public int varient;
}

public class BuildConfigInitializer : MonoBehaviour
{
    private const string buildConfigResourcePath = "BuildConfig/buildConfig";
    private static BuildConfig currentBuildConfig;
    public static BuildConfig CurrentBuildConfig => currentBuildConfig;
    
    public static void LoadConfig(Action callback)
    {
        // Already loaded: the callback runs right away and the resource is not read again.
        if (currentBuildConfig != null)
        {
            callback?.Invoke();
            return;
        }
        ResourceLoader.LoadText(buildConfigResourcePath, (configTextAsset) =>
        {
            if (configTextAsset == null)
            {
                UnityLogger.Instance.Warn("WARNING -> Error Loading BuildConfig File not found... Creating a defaul build config to proceed forward");
                // Default values here are isDebugLogEnabled false and varient 0.
                currentBuildConfig = new BuildConfig();
                callback?.Invoke();
                return;
            }

            try
            {
                currentBuildConfig = JsonConvert.DeserializeObject<BuildConfig>(configTextAsset.text);
                callback?.Invoke();
            }
            catch (Exception ex)
            {
                // Parse errors are logged and handled like a missing file, so the callback is
                // still invoked.
                UnityLogger.Instance.Warn("WARNING -> Error Loading BuildConfig... Creating a defaul build config to proceed forward \n" + ex);
                currentBuildConfig = new BuildConfig();
                callback?.Invoke();
            }
        });
    }
}
