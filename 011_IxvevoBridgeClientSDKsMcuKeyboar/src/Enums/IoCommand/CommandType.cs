/*
 * Byte-sized command codes with distinct values; GET_DEVICE_INFO is 0x80, the only one with its
 * high bit set.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.IoCommand
{
    public enum CommandType : byte
    {
        CLEAR_F24_EVENT = 0x01,
        SET_LIGHT_EFFECT_DATA = 0x03,
        SET_LED_ON_OFF = 0x04,
        SET_KEYBOARD_ON_OFF = 0x09,
        GET_DEVICE_INFO = 0x80
    }
}
