/*
 * Value structs whose field order sets their byte layout; most use sequential layout with Pack =
 * 1, so fields sit back to back with no padding, and HB_CONFIG_STRU embeds the others inline.
 */
using System.Runtime.InteropServices;
using IXVEVO.Omen.BridaRia.Enums;

namespace IXVEVO.Omen.BridaRia.Structs
{
    /// <summary>
    /// No StructLayout attribute, but C# structs default to sequential layout; five ints make 20
    /// bytes.
    /// </summary>
    public struct KBDLLHOOKSTRUCT
    {
        public int _vkCode;
        public int _scanCode;
        public int _flags;
        public int _time;
        public int _dwExtraInfo;
    }

    /// <summary>
    /// Embedded structs count toward this size, so changing HB_PIP_INFO or HB_INPUT_SOURCE shifts
    /// every offset after them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct HB_CONFIG_STRU
    {
        public MonitorBoundary _boundaryConfig;
        public bool _clipboardConfig;
        public FileCopy _fileCopyConfig;
        public bool _mouseCross;
        public bool _ignoreMonitor;
        public bool _alwaysWakeUp;
        public bool _fileTransfer;
        public bool _enabled;
        public bool _crossUserMode;
        public byte _viewMode;

        public HB_PIP_INFO _pipInfo;
        public HB_INPUT_SOURCE _inputSource;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct HB_VERSION_STRU
    {
        public int _major;
        public int _minor;
        public int _maintenance;
        public int _build;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct HB_PIP_INFO
    {
        public byte _locate;
        public byte _size;
        /// <summary>
        /// When marshaled, bool defaults to four bytes, making this struct 1 + 1 + 4 = 6 bytes.
        /// </summary>
        public bool _bEdge;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct HB_POINT
    {
        public int _nX;
        public int _nY;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct HB_INPUT_SOURCE
    {
        public byte _primay;
        public byte _secondary;
    }
}
