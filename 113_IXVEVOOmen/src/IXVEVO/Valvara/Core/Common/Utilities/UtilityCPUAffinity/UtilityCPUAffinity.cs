/*
 * Declares processor-topology structs with fixed native layouts for interop; the sizes of the
 * PROCESSOR_CACHE_TYPE and GROUP_AFFINITY field types decide the later offsets.
 */
using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity
{
    [StructLayout(LayoutKind.Explicit)]
    public struct CPU_CLASS
    {
        [FieldOffset(0)]
        public UInt32 Reserved;

        /// <summary>
        /// Shares offset 0 with Reserved, so on little-endian machines it reads the lowest byte of
        /// that 4-byte word: Reserved 0x00000102 gives SchedulingClass 2.
        /// </summary>
        [FieldOffset(0)]
        public Byte SchedulingClass;

    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CACHE_RELATIONSHIP
    {
        public Byte Level;
        public Byte Associativity;
        public UInt16 LineSize;
        public UInt32 CacheSize;
        public PROCESSOR_CACHE_TYPE Type;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public Byte[] Reserved;
        public UInt16 GroupCount;
        public GROUP_AFFINITY GroupMask;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CACHE_DESCRIPTOR
    {
        public Byte Level;
        public Byte Associativity;
        public UInt16 LineSize;
        public UInt32 Size;
        public PROCESSOR_CACHE_TYPE Type;
    }
}
