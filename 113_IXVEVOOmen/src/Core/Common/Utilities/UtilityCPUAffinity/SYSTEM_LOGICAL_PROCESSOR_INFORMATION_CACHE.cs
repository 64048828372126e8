/*
 * Cache form of the processor-information record: a mask, a relationship kind and a cache
 * descriptor, followed by a reserved block.
 */
using System.Runtime.InteropServices;
namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    public struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION_CACHE {
        public nuint ProcessorMask;
        public LOGICAL_PROCESSOR_RELATIONSHIP Relationship;
        public CACHE_DESCRIPTOR Cache;

        /// <summary>
        /// ByValArray with SizeConst 2 marshals as two inline ulongs, 16 bytes after Cache.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        private ulong[]? Reserved;
    }
}
