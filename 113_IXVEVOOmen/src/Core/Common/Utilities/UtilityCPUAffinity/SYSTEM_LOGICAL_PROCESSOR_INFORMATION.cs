/*
 * Processor-information record made of a native-width processor mask, a relationship kind, and a
 * union whose useful view depends on that kind.
 */
namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    public struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION {
        public nuint ProcessorMask;
        public LOGICAL_PROCESSOR_RELATIONSHIP Relationship;
        public SYSTEM_LOGICAL_PROCESSOR_INFORMATION_UNION ProcessorInformation;
    }
}
