using System;
using System.Runtime.InteropServices;

namespace OMENOverlayLib.Utilities
{
    /// <summary>
    /// Win32 window calls of the overlay: extended style read/write, and showing or hiding a window
    /// without activating it, so the game keeps the focus.
    /// </summary>
    public class WindowHelper
    {
        public const int GWL_EX_STYLE = -20;

        private const int SW_HIDE = 0;
        private const int SW_SHOWNOACTIVATE = 4;
        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOACTIVATE = 0x0010;
        private const uint SWP_SHOWWINDOW = 0x0040;

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern int GetWindowLong32(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        public static uint GetWindowLong(IntPtr hWnd, int nIndex)
        {
            return (uint)GetWindowLong32(hWnd, nIndex);
        }

        public static uint SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong)
        {
            return (uint)SetWindowLong32(hWnd, nIndex, (int)dwNewLong);
        }

        public static void HideWindow(IntPtr hWnd)
        {
            ShowWindow(hWnd, SW_HIDE);
        }

        /// <summary>Shows the window on top of all others without activating it, keeping its place and size.</summary>
        public static void ShowInactiveTopmost(IntPtr hWnd)
        {
            ShowWindow(hWnd, SW_SHOWNOACTIVATE);
            SetWindowPos(hWnd, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE | SWP_SHOWWINDOW);
        }

        /// <summary>As ShowInactiveTopmost, for windows whose size the caller keeps (the full-screen background).</summary>
        public static void ShowInactiveTopmostNoresize(IntPtr hWnd)
        {
            ShowInactiveTopmost(hWnd);
        }
    }
}
