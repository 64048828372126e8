/*
 * Wraps one processor-information record together with an Is3DVCache flag.
 */
namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    public struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX {
        public SYSTEM_LOGICAL_PROCESSOR_INFORMATION LogicalProcessorInformation;
        public bool Is3DVCache;//Each Cache
    }
}
