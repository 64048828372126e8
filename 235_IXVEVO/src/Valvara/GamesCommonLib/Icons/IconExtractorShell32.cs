using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.GamesCommonLib.Icons
{
    /// <summary>
    /// Large shell icons of files and shortcuts; a shortcut gives the icon of what it points at.
    /// Returned icons own a native handle that DestroyIcon releases.
    /// </summary>
    internal static class IconExtractorShell32
    {
        private const uint SHGFI_ICON = 0x000000100;
        private const uint SHGFI_LARGEICON = 0x000000000;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("Shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("User32.dll", EntryPoint = "DestroyIcon")]
        private static extern bool DestroyIconHandle(IntPtr hIcon);

        public static Icon GetFileIcon(string path) => GetShellIcon(path);

        public static Icon GetLnkIcon(string path) => GetShellIcon(path);

        public static void DestroyIcon(Icon icon)
        {
            DestroyIconHandle(icon.Handle);
        }

        private static Icon GetShellIcon(string path)
        {
            var info = new SHFILEINFO();
            SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON | SHGFI_LARGEICON);
            return info.hIcon == IntPtr.Zero ? null : Icon.FromHandle(info.hIcon);
        }
    }
}
