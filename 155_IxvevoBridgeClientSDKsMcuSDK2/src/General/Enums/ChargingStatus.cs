/*
 * Byte charging states in order: 0 none, 1 USB, 2 Qi.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    public enum ChargingStatus : byte
    {
        NO_CHARGING = 0,
        USB_CHARGING,
        QI_CHARGING
    }
}
