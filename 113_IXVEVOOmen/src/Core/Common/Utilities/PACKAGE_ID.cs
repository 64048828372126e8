using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// PACKAGE_ID (appmodel.h); the strings point into the buffer the API filled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PACKAGE_ID
    {
        public uint reserved;
        public uint processorArchitecture;
        public ulong version;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string name;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string publisher;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string resourceId;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string publisherId;
    }
}
