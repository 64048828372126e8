/*
 * Pairs a relationship kind and an int Size with a CACHE_RELATIONSHIP record.
 */
namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    public struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX_CACHE {
        public LOGICAL_PROCESSOR_RELATIONSHIP RealationShip;
        public int Size;
        public CACHE_RELATIONSHIP Cache;
    }
}
