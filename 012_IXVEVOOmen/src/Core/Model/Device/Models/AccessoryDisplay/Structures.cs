/*
 * Interop structs: a physical monitor handle with a fixed 128-character description, and a point
 * made of two 32-bit integers.
 */
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay
{
    public struct PHYSICAL_MONITOR
    {
        public nint Handle;

        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.U2, SizeConst = 128)]
        public char[] Description;
    }

    public struct POINT
    {
        public int X;

        public int Y;
    }
}
