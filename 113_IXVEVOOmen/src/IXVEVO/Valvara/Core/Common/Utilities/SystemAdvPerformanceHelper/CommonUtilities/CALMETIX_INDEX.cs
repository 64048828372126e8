/*
 * Lists named indices for AMD readings; the enum is backed by uint because values such as
 * 0xFF170000 lie above the int range.
 */
namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities
{
    // CALMETIX_INDEX
    // Definition: Defines the usable CALMETIX indices

    public enum CALMETIX_INDEX : uint
    {
        AMD_CALMETIX_17_TEMP_PACKAGE = 0xFF170000,
        AMD_CALMETIX_10_DEVICE_VENDOR = 0xFF100000,
        AMD_CALMETIX_10_TEMP_SMU = 0xFF100001,
        AMD_CALMETIX_10_TEMP_MISC = 0xFF100002,
        AMD_CALMETIX_10_CLOCK_FREQUENCY = 0xFF100003
    };
}
