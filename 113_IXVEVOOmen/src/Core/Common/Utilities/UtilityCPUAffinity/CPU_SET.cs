using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    /// <summary>
    /// Explicit offsets pin each field to its native byte position, so reordering or resizing a
    /// field shifts everything after it.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct CPU_SET {
        [FieldOffset(0)]
        public uint Id;
        [FieldOffset(4)]
        public short Group;
        [FieldOffset(6)]
        public byte LogicalProcessorIndex;
        [FieldOffset(7)]
        public byte CoreIndex;
        [FieldOffset(8)]
        public byte LastLevelCacheIndex;
        [FieldOffset(9)]
        public byte NumaNodeIndex;
        [FieldOffset(10)]
        public byte EfficiencyClass;

        /// <summary>
        /// FlagsAndStatus sits at offset 11 and Scheduling at offset 12, each in its own native
        /// byte.
        /// </summary>
        [FieldOffset(11)]//All Flags with First 8 bits
        public CPU_STATUS FlagsAndStatus;
        [FieldOffset(12)]
        public CPU_CLASS Scheduling;
        /// <summary>
        /// AllocationTag starts at 16, leaving the bytes after Scheduling at offset 12
        /// unused so the 64-bit tag is 8-byte aligned.
        /// </summary>
        [FieldOffset(16)]//8 Bytes or 64 bits
        public ulong AllocationTag;
    }
}
