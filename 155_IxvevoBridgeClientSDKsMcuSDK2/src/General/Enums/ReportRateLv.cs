/*
 * Rate codes start from the fastest: HZ_1000 is 0, down to HZ_125 at 3.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    public enum ReportRateLv : byte
    {
        HZ_1000 = 0,
        HZ_500,
        HZ_250,
        HZ_125,
    }
}
