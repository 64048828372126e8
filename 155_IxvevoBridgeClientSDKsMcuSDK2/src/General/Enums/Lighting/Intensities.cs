/*
 * Byte intensity codes: small 0, medium 1, big 2.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting
{
    public enum Intensities : byte
    {
        INTENSITY_SMALL = 0,
        INTENSITY_MEDIUM = 1,
        INTENSITY_BIG = 2
    }
}
