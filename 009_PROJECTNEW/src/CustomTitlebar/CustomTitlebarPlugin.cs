using System;
using CustomTitlebar;
using CustomTitlebarNative;

namespace SyteDor
{
    /// <summary>
    /// Receives the native title bar's button messages ("close", "minimize", "home", ...) and hands
    /// them to Unity code. The native callback is set when the first handler subscribes, and only
    /// while the library is loaded.
    /// </summary>
    public static class CustomTitlebarPlugin
    {
        private static Action<string> onMessageToUnity;

        public static event Action<string> OnMessageToUnity
        {
            add
            {
                if (onMessageToUnity == null && CustomTitlebarCore.isDLLLoaded)
                    NativeTitlebar.SetMessageCallback(ForwardMessage);
                onMessageToUnity += value;
            }
            remove => onMessageToUnity -= value;
        }

        private static void ForwardMessage(string message)
        {
            onMessageToUnity?.Invoke(message);
        }

        /// <summary>
        /// Takes the bar off the window on quit; the callback goes with it.
        /// </summary>
        public static void Cleanup()
        {
            onMessageToUnity = null;
            if (CustomTitlebarCore.isDLLLoaded)
                NativeTitlebar.CleanupTitlebar();
        }
    }
}
