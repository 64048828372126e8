using System.Runtime.InteropServices;
using WindowsDisplayAPI.Native.DisplayConfig;


namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs
{
    /// <summary>
    /// The DISPLAYCONFIG_SOURCE_MODE structure describes the source mode of a path. If the video signal presented by the target is to be scaled, the DISPLAYCONFIG_TARGET_MODE structure describes characteristics of the video signal that results after scaling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DisplayConfigSourceMode
    {
        public uint Width;
        public uint Height;
        public DisplayConfigPixelFormat PixelFormat;
        /// <summary>
        /// Top-left corner in desktop coordinates; the primary display sits at 0,0, so other
        /// displays can be negative.
        /// </summary>
        public PointL Position;
    }

    /// <summary>
    /// Two 32-bit signed ints, matching the native POINTL layout.
    /// </summary>
    public struct PointL
    {
        public int X;
        public int Y;
    }
}
