/*
 * Names model specific register indices, IA32-prefixed ones alongside AMD-prefixed ones, so
 * callers pass a named value instead of a raw register number.
 */
namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities
{
    // Enumeration MSR_INDEX
    // Definition: Defines usable model specific register indices
    public enum MSR_INDEX : uint
    {
        IA32_PLATFORM_INFO = 0x000000ce,
        IA32_PERF = 0x00000198,
        IA32_THERM = 0x0000019c,
        IA32_ARCH_CAPABILITY = 0x0000010a,
        IA32_TEMPERATURE_TARGET = 0x000001a2,
        IA32_PACKAGE_THERM = 0x000001b1,
        IA32_RAPL_POWER_UNIT = 0x00000606,
        IA32_PKG_POWER_LIMIT = 0x00000610,
        IA32_PKG_ENERY = 0x00000611,
        IA32_DRAM_ENERGY = 0x00000619,
        IA32_PP0_ENERY = 0x00000639,
        IA32_PP1_ENERY = 0x00000641,
        /// <summary>
        /// The AMD entries from here on, starting at 0xC00000E7, lie above int.MaxValue
        /// (0x7FFFFFFF), which is why the enum is backed by uint; an int base type would not
        /// compile with these constants.
        /// </summary>
        AMD_MPERF_RO = 0xC00000E7,
        AMD_APERF_RO = 0xC00000E8,
        AMD_PERF_CTL_0 = 0xC0010000,
        AMD_PERF_CTR_0 = 0xC0010004,
        AMD_HWCR = 0xC0010015,
        AMD_FIDVID = 0xC0010042,
        AMD_P_STATE_0 = 0xC0010064,
        AMD_COFVID = 0xC0010071,
        AMD_FAMILY_17H_P_STATE = 0xC0010293,
        AMD_RAPL_PWR_UNIT = 0xC0010299,
        AMD_CORE_ENERGY = 0xC001029A,
        AMD_PKG_ENERGY = 0xC001029B
    };
}
