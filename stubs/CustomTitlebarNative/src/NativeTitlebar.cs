// Stand-in for the native custom title-bar library (the window plug-in that draws the table window's
// title bar and its buttons). It keeps the bar's state and reports button presses through the callback.
using System;
using System.Collections.Generic;

namespace CustomTitlebarNative
{
    public static class NativeTitlebar
    {
        private static readonly object Gate = new object();
        private static readonly Dictionary<int, bool> ButtonsVisible = new Dictionary<int, bool>();
        private static Action<string> _messageCallback;
        private static bool _attached;

        public static string Title { get; private set; } = "";
        private static bool _maximized;

        /// <summary>Puts the custom bar on the process window; true once it is on.</summary>
        public static bool InitTitlebar()
        {
            lock (Gate)
            {
                _attached = true;
                return true;
            }
        }

        public static void SetTitlebarTitle(string title)
        {
            lock (Gate) Title = title ?? "";
        }

        /// <summary>Toggles between maximised and restored, as the bar's own maximise button does.</summary>
        public static void MaximizeWindow()
        {
            lock (Gate) _maximized = !_maximized;
        }

        public static void SetTitlebarButtonVisible(int button, bool visible)
        {
            lock (Gate) ButtonsVisible[button] = visible;
        }

        public static void SetMessageCallback(Action<string> callback)
        {
            lock (Gate) _messageCallback = callback;
        }

        /// <summary>The stand-in's driver for a user's press on one of the bar's buttons: its message ("close", "home", ...) goes to the callback.</summary>
        public static void PressButton(string message)
        {
            Action<string> callback;
            lock (Gate)
            {
                if (!_attached) return;
                callback = _messageCallback;
            }

            callback?.Invoke(message);
        }

        /// <summary>Takes the bar off the window; no messages are sent after this.</summary>
        public static void CleanupTitlebar()
        {
            lock (Gate)
            {
                _attached = false;
                _messageCallback = null;
                ButtonsVisible.Clear();
            }
        }
    }
}
