/*
 * MAX_0 and MAX_1 are index-style aliases of MAX_16000 (0) and MAX_7200 (1).
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    public enum DPIMaxValueEnums
    {
        MAX_16000 = 0, 
        MAX_7200 = 1,
        MAX_0 = MAX_16000,
        MAX_1 = MAX_7200,
    }
}
