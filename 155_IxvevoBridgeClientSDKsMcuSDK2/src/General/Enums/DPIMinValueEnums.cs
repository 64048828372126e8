/*
 * MIN_0 and MIN_1 are index-style aliases of MIN_50 (0) and MIN_200 (1).
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    public enum DPIMinValueEnums
    {
        MIN_50 = 0,
        MIN_200 = 1,
        MIN_0 = MIN_50,
        MIN_1 = MIN_200,
    }
}
