/*
 * Cooling levels in rising order, from Off (0) to High (3).
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum HeadSetCoolingModes
    {
        Off,
        Light,
        Medium,
        High
    }
}
