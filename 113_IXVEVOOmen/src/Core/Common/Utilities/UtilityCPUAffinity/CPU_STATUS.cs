using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    /// <summary>
    /// AllFlags is the raw byte; CpuStatus decodes the same byte's bits.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct CPU_STATUS {
        [FieldOffset(0)]
        public byte AllFlags; //4 Bit flags in the same byte
        [FieldOffset(0)]
        public CPU_INNER_STATUS CpuStatus;
    }
}
