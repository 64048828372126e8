/*
 * Enum with a single member, CpuSetInformation, whose implicit value is 0.
 */
namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    public enum CPU_SET_INFORMATION_TYPE {
        CpuSetInformation
    }
}
