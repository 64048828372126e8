// Stands in for WindowsDisplayAPI's native CCD types (WindowsDisplayAPI.Native.DisplayConfig,
// WindowsDisplayAPI.Native.Structures). The program's own interop structs embed them, so the
// values and layout are the Win32 DISPLAYCONFIG_* ones and the 8-byte LUID.
using System.Runtime.InteropServices;

namespace WindowsDisplayAPI.Native.Structures
{
    [StructLayout(LayoutKind.Sequential)]
    public struct LUID
    {
        public uint LowPart;
        public int HighPart;
    }
}

namespace WindowsDisplayAPI.Native.DisplayConfig
{
    public enum DisplayConfigModeInfoType : uint
    {
        Invalid = 0,
        Source = 1,
        Target = 2,
        DesktopImage = 3
    }

    public enum DisplayConfigVideoOutputTechnology : uint
    {
        Other = 0xFFFFFFFF,
        HD15 = 0,
        SVideo = 1,
        CompositeVideo = 2,
        ComponentVideo = 3,
        DVI = 4,
        HDMI = 5,
        LVDS = 6,
        DJapanese = 8,
        SDI = 9,
        DisplayPortExternal = 10,
        DisplayPortEmbedded = 11,
        UDIExternal = 12,
        UDIEmbedded = 13,
        SDTVDongle = 14,
        Miracast = 15,
        IndirectWired = 16,
        IndirectVirtual = 17,
        Internal = 0x80000000
    }

    public enum DisplayConfigRotation : uint
    {
        NotSpecified = 0,
        Identity = 1,
        Rotate90 = 2,
        Rotate180 = 3,
        Rotate270 = 4
    }

    public enum DisplayConfigScaling : uint
    {
        NotSpecified = 0,
        Identity = 1,
        Centered = 2,
        Stretched = 3,
        AspectRatioCenteredMax = 4,
        Custom = 5,
        Preferred = 128
    }

    public enum DisplayConfigScanLineOrdering : uint
    {
        NotSpecified = 0,
        Progressive = 1,
        InterlacedWithUpperFieldFirst = 2,
        InterlacedWithLowerFieldFirst = 3
    }

    public enum DisplayConfigPixelFormat : uint
    {
        NotSpecified = 0,
        PixelFormat8Bpp = 1,
        PixelFormat16Bpp = 2,
        PixelFormat24Bpp = 3,
        PixelFormat32Bpp = 4,
        PixelFormatNonGDI = 5
    }
}
