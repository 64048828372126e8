/*
 * Holds one byte of flags for a processor-core record.
 */
namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    public struct PROCESSORCORE {
        public byte Flags;
    }
}
