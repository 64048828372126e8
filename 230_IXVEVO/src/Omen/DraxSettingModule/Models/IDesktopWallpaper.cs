/*
 * Declares a managed view of the shell's IDesktopWallpaper COM interface and a RECT-shaped struct
 * that it returns. The runtime calls an IUnknown-based interface by slot position, so the methods
 * must keep the native vtable order. Reordering or removing one would call the wrong native
 * method. A failing HRESULT becomes a COMException, except in GetSlideshowOptions, which returns
 * the raw HRESULT.
 */
using IXVEVO.Omen.DraxSettingModule.Enums;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.DraxSettingModule.Models
{
    /// <summary>
    /// API for DesktopWallpaper
    /// </summary>
    [ComImport, Guid("B92B56A9-8B55-4E14-9A89-0199BBB6F93B"),   // IID_IDesktopWallpaper
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDesktopWallpaper
    {
        void SetWallpaper(
            [MarshalAs(UnmanagedType.LPWStr)] string monitorID,
            [MarshalAs(UnmanagedType.LPWStr)] string wallpaper);

        [return: MarshalAs(UnmanagedType.LPWStr)]
        string GetWallpaper(
            [MarshalAs(UnmanagedType.LPWStr)] string monitorID);

        [return: MarshalAs(UnmanagedType.LPWStr)]
        string GetMonitorDevicePathAt(
            uint monitorIndex);

        [return: MarshalAs(UnmanagedType.U4)]
        uint GetMonitorDevicePathCount();

        [return: MarshalAs(UnmanagedType.Struct)]
        Rect GetMonitorRECT(
            [MarshalAs(UnmanagedType.LPWStr)] string monitorID);

        void SetBackgroundColor(
            [MarshalAs(UnmanagedType.U4)] uint color);

        [return: MarshalAs(UnmanagedType.U4)]
        uint GetBackgroundColor();

        void SetPosition(
            [MarshalAs(UnmanagedType.I4)] DesktopWallpaperPosition position);

        [return: MarshalAs(UnmanagedType.I4)]
        DesktopWallpaperPosition GetPosition();

        /// <summary>
        /// Takes a raw pointer to a shell item array, passed without marshalling.
        /// </summary>
        void SetSlideshow(nint items);

        nint GetSlideshow();

        void SetSlideshowOptions(
            DesktopSlideshowDirection options,
            uint slideshowTick);

        /// <summary>
        /// PreserveSig makes the HRESULT the uint return value instead of an exception, so callers
        /// must check it themselves.
        /// </summary>
        [PreserveSig]
        uint GetSlideshowOptions(
            out DesktopSlideshowDirection options,
            out uint slideshowTick);

        void AdvanceSlideshow(
            [MarshalAs(UnmanagedType.LPWStr)] string monitorID,
            [MarshalAs(UnmanagedType.I4)] DesktopSlideshowDirection direction);

        DesktopSlideshowDirection GetStatus();

        void Enable(
            [MarshalAs(UnmanagedType.Bool)] bool enable);
    }

    /// <summary>
    /// Field order Left, Top, Right, Bottom matches the native RECT layout; Right and Bottom are
    /// edge coordinates, not width and height.
    /// </summary>
    public struct Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
