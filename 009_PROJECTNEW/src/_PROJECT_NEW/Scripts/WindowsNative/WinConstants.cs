/*
 * Collects Win32 API constants under their Windows names for native window calls. They cover
 * `ShowWindow` commands, window-long indexes, special `SetWindowPos` handles and flags, window
 * messages with their parameter values, system-metric indexes and monitor/DPI options.
 */
using System;

namespace _PROJECT_NEW.Scripts.WindowsNative
{
    // ReSharper disable InconsistentNaming
    public static class WinConstants
    {
        // ReSharper disable once MemberCanBePrivate.Global
        public const int SW_SHOW = 5;
        /// <summary>
        /// Special insert-after handles for `SetWindowPos`: -1 and -2 set or clear always-on-top,
        /// while 1 and 0 send a window to the bottom or top of the z-order.
        /// </summary>
        public static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        public static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        public static IntPtr HWND_BOTTOM = new IntPtr(1);
        public static IntPtr HWND_TOP = new IntPtr(0);
        // ReSharper disable InconsistentNaming
        public const int GWL_EXSTYLE = -20;
        /// <summary>
        /// `SWP_*` values are bit flags combined with OR. For example, `SWP_NOSIZE | SWP_NOMOVE` is
        /// 0x0003, which changes z-order or frame without moving or resizing.
        /// </summary>
        public const uint SWP_NOSIZE = 0x0001;
        public const uint SWP_NOMOVE = 0x0002;
        public const uint SWP_FRAMECHANGED = 0x0020;
        public const uint SWP_NOOWNERZORDER = 0x0200;
        public const uint MONITOR_DEFAULTTOPRIMARY = 1;

        public const int SW_RESTORE = 9;
        public const int SW_MAXIMIZE = 3;
        public const int SW_MINIMIZE = 6;

        public const int WM_SIZING = 0x214;
        public const int WM_SYSCOMMAND = 0x0112;
        public const int WM_SIZE = 5;
        public const int WM_EXITSIZEMOVE = 0x0232;
        /// <summary>
        /// `WMSZ_*` values arrive in `wParam` of `WM_SIZING` and name the edge being dragged;
        /// corners use other values.
        /// </summary>
        public const int WMSZ_LEFT = 1; // Left-border resize
        public const int WMSZ_RIGHT = 2; // Right-border resize
        public const int WMSZ_TOP = 3; // Top border resizing
        public const int WMSZ_BOTTOM = 6; // Bottom border resizing

        /// <summary>
        /// Index for reading or replacing a window's procedure through the window-long functions.
        /// </summary>
        public const int GWLP_WNDPROC = -4;

        /// <summary>
        /// `SIZE_*` values arrive in `wParam` of `WM_SIZE`.
        /// </summary>
        public const int SIZE_RESTORED = 0;
        public const int SIZE_MAXIMIZED = 2;

        public const uint WM_GETMINMAXINFO = 0x0024;

        public const int SM_CYSCREEN = 1;

        /// <summary>
        /// Arrives in `wParam` of `WM_SYSCOMMAND` when a maximize is requested.
        /// </summary>
        public const int SC_MAXIMIZE = 0xF030;

        // ReSharper disable once InconsistentNaming
        public const uint WM_WINDOWPOSCHANGED = 0x0047;
        public const uint SWP_NOACTIVATE = 0x0010;
        public const uint SWP_NOZORDER = 0x04;
        public const uint SWP_NOREDRAW = 0x0008;

        public const int WM_NCLBUTTONDBLCLK = 0x00A3;

        public const int MDT_EFFECTIVE_DPI = 0;
        public const int WM_NCRBUTTONDOWN = 0x00A4;
        public const int WM_NCRBUTTONUP = 0x00A5;

        public const int SM_CYCAPTION = 4;

        /// <summary>
        /// Index for the basic window style, where -20 reads the extended style.
        /// </summary>
        public const int GWL_STYLE = -16;
    }
}
