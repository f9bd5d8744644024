using System;
using CustomTitlebarNative;
using _PROJECT_NEW.Scripts.UnityUtils;

namespace CustomTitlebar
{
    /// <summary>
    /// Wraps the native title-bar library. The library is loaded on first use; when it cannot be
    /// loaded, isDLLLoaded stays false, every call here does nothing, and the table shows its own
    /// fallback menu buttons instead.
    /// </summary>
    public static class CustomTitlebarCore
    {
        public static readonly bool isDLLLoaded = Load();

        private static bool Load()
        {
            try
            {
                return NativeTitlebar.InitTitlebar();
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException || e is BadImageFormatException)
            {
                UnityLogger.Instance.Log("CustomTitlebarCore: native title bar not loaded: " + e.Message, true);
                return false;
            }
        }

        public static void Maximize()
        {
            if (!isDLLLoaded) return;
            NativeTitlebar.MaximizeWindow();
        }

        public static void SetTitle(string title)
        {
            if (!isDLLLoaded) return;
            NativeTitlebar.SetTitlebarTitle(title);
        }

        public static void ToggleTitlebarButtons(TitlebarButton button, bool enabled)
        {
            if (!isDLLLoaded) return;
            NativeTitlebar.SetTitlebarButtonVisible((int)button, enabled);
        }
    }
}
