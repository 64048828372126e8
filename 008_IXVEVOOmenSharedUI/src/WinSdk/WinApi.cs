/*
 * Declares Win32 imports for monitor lookup, per-monitor DPI and window style access. It also
 * provides a helper that adds the transparent extended style to a window handle.
 */
using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Shared.UI.WinSdk
{
    public static class WinApi
    {
        public const int MONITOR_DEFAULTTONULL = 0;
        public const int MONITOR_DEFAULTTOPRIMARY = 1;
        public const int MONITOR_DEFAULTTONEAREST = 2;
        public const int WS_EX_TRANSPARENT = 0x0020;
        public const int GWL_EXSTYLE = -20;

        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromPoint([In] System.Drawing.Point pt, [In] uint dwFlags);

        [DllImport("shcore.dll")]
        public static extern IntPtr GetDpiForMonitor([In] IntPtr hmonitor, [In] MonitorDpiType dpiType, out uint dpiX, out uint dpiY);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int index);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int newStyle);

        /// <summary>
        /// Reads the current extended style and ORs in WS_EX_TRANSPARENT, so flags already set,
        /// such as the layered style of a transparent WPF window, are preserved.
        /// </summary>
        public static void SetWindowExTransparent(IntPtr hWnd)
        {
            var style = GetWindowLong(hWnd, GWL_EXSTYLE);
            SetWindowLong(hWnd, GWL_EXSTYLE, style | WS_EX_TRANSPARENT);
        }
    }
}
