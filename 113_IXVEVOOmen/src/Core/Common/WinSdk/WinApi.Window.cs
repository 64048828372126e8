using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.WinSdk
{
    /// <summary>
    /// Win32 window position and size functions, and the lParam point macros.
    /// </summary>
    public static partial class WinApi
    {
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, [MarshalAs(UnmanagedType.Bool)] bool bRepaint);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetClientRect(IntPtr hWnd, ref RECT lpRect);

        /// <summary>GET_X_LPARAM: the signed low word of lParam (screen x of a mouse message).</summary>
        public static int GET_X_PARAM(IntPtr lParam)
        {
            return (short)(lParam.ToInt64() & 0xFFFF);
        }

        /// <summary>GET_Y_LPARAM: the signed high word of lParam (screen y of a mouse message).</summary>
        public static int GET_Y_PARAM(IntPtr lParam)
        {
            return (short)((lParam.ToInt64() >> 16) & 0xFFFF);
        }
    }
}
