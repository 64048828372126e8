/*
 * Mirrors a native buffer descriptor, a byte count plus an unmanaged pointer, in sequential layout
 * for interop.
 */
using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Utilities
{
    [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public struct CRYPTOAPI_BLOB
    {
        public uint cbData;
        public IntPtr pbData;
    }
}
