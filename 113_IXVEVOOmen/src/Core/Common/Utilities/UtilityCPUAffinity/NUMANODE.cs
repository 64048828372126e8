/*
 * Holds a NUMA node number as an unsigned 32-bit value.
 */
namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    public struct NUMANODE {
        public uint NodeNumber;
    }
}
