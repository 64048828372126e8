/*
 * Overlapping views of one per-relationship payload, laid out as a C union.
 */
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    [StructLayout(LayoutKind.Explicit)]
    public struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION_UNION {
        [FieldOffset(0)]
        public PROCESSORCORE ProcessorCore;
        [FieldOffset(0)]
        public NUMANODE NumaNode;
        [FieldOffset(0)]
        public CACHE_DESCRIPTOR Cache;
        [FieldOffset(0)]
        private ulong Reserved1;
        /// <summary>
        /// Reserved1 and Reserved2 cover bytes 0 to 15, so the union is at least 16 bytes whatever
        /// the size of its views.
        /// </summary>
        [FieldOffset(8)]
        private ulong Reserved2;
    }
}
