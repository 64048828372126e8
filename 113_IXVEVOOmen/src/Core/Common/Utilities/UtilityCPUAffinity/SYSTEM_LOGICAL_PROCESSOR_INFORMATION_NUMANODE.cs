/*
 * NUMA form of the processor-information record: a mask, a relationship kind and a node number,
 * followed by a reserved block.
 */
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    public struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION_NUMANODE {
        public nuint ProcessorMask;
        public LOGICAL_PROCESSOR_RELATIONSHIP Relationship;
        public NUMANODE NumaNode;

        /// <summary>
        /// Marshals as two inline ulongs, 16 bytes placed after NumaNode.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        private ulong[]? Reserved;
    }
}
