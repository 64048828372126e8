/*
 * Byte index codes; SET_LED_USERMODE_ON_OFF and GET_DEVICE_INFO share the value 0x01.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu
{
    public enum IndexCommand : byte
    {
        SET_LED_USERMODE_ON_OFF = 0x01,
        GET_DEVICE_INFO = 0x01,
        GET_F24_EVENT_KEY_CODE = 0x04
    }
}
