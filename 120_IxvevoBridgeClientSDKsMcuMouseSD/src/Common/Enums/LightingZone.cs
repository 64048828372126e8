/*
 * Byte codes naming the two mouse lighting zones, logo and wheel.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common.Enums
{
    public enum LightingZone: byte
    {
        Logo = 0x01,
        Wheel = 0x02
    }
}
