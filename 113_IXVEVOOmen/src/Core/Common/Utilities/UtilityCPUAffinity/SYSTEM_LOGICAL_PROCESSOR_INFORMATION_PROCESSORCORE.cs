/*
 * Core form of the processor-information record: a mask, a relationship kind and a core flags
 * byte, followed by a reserved block.
 */
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    public struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION_PROCESSORCORE {
        public nuint ProcessorMask;
        public LOGICAL_PROCESSOR_RELATIONSHIP Relationship;
        public PROCESSORCORE ProcessorCore;

        /// <summary>
        /// Marshals as two inline ulongs, 16 bytes placed after ProcessorCore.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        private ulong[]? Reserved;
    }
}
