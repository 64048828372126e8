/*
 * Holds 64-bit custom codes with the top bit set, so they need ulong backing rather than long.
 */
namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities
{
    public enum MSR_INDEX64 : ulong
    {
        CUSTOM_MSR_Intel_TURBOBOOST_ON = 0x8000010000000000,
        /// <summary>
        /// Differs from the ON value only in its lowest bit.
        /// </summary>
        CUSTOM_MSR_Intel_TURBOBOOST_OFF = 0x8000010000000001,
        CUSTOM_MSR_Intel_PL1_Offset = 0x8000020000000000,
        CUSTOM_MSR_Intel_PL2_Offset = 0x8000030000000000,
        CUSTOM_MSR_Intel_ICCMAX_WRITE_Offset = 0x8000080000000000,
        CUSTOM_MSR_Intel_ICCMAX_READ_Offset = 0x8000090000000000,
        CUSTOM_MSR_Intel_PL4_Offset = 0x80000A0000000000,
        CUSTOM_MSR_Intel_PL4_READ_Offset = 0x80000AFFFFFFFFFF
    }
}
