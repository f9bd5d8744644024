using System;

namespace GameUtilities
{
    /// <summary>
    /// Runs a callback exactly once after AppStaticConfig has been loaded.
    /// If AppStaticConfig is already available, the callback runs immediately.
    /// The handler auto-unsubscribes after firing, so it never leaks.
    /// </summary>
    public static class AppStaticConfigDependentAction
    {
        public static void ExecuteWhenLoaded(Action action)
        {
            if (TableDataManager.AppStaticConfig == null)
            {
                // If the config is missing, the action waits for the load event instead of running
                // now.
                TableDataManager.OnAppStaticConfigLoaded += OnLoadedOnce;
                void OnLoadedOnce()
                {
                    // The handler unsubscribes before it calls the action. The action runs at most
                    // once even if the event fires again, and the handler is already gone if the
                    // action throws.
                    TableDataManager.OnAppStaticConfigLoaded -= OnLoadedOnce;
                    action();
                }
            }
            else
            {
                action();
            }
        }
    }
}
