using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.WinSdk
{
    /// <summary>
    /// Win32 window functions.
    /// </summary>
    public static partial class WinApi
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);
    }
}
