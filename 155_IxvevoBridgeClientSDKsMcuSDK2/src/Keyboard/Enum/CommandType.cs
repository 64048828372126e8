/*
 * Byte keyboard command types with many shared values. SET_LED_ON_OFF, SET_INDIVIDUAL_LED_ONOFF
 * and ALL_KEY_CAN_BE_CHANGED are all 0x04. SET_F24EVENT equals CLEAR_F24_EVENT, GET_INFO equals
 * GET_DEVICE_INFO, SET_LIGHTING_EFFECT equals SET_LIGHT_EFFECT_DATA, and SET_USER_MODE_KEY_EVENT
 * equals SET_KEYBOARD_ON_OFF.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum CommandType : byte
    {
        CLEAR_F24_EVENT = 0x01,
        SET_LIGHT_EFFECT_DATA = 0x03,
        SET_LED_ON_OFF = 0x04,
        SET_KEYBOARD_ON_OFF = 0x09,
        GET_DEVICE_INFO = 0x80,
        SET_EFFECT_DATA_STORE_TO_FLASH = 0x0A,
        SET_INDIVIDUAL_LED_ONOFF = 0x04,
        RESTORE_LIGHTING_SETTING_TO_DEFAULT = 0x10,
        SET_ALL_KEYBOARD_BRIGHTNESS = 0x0C,
        GET_LIGHT_EFFECT_DATA = 0x83,
        SET_F24EVENT = CLEAR_F24_EVENT,
        GET_INFO = GET_DEVICE_INFO,
        ALL_KEY_CAN_BE_CHANGED = SET_LED_ON_OFF,
        SET_LIGHTING_EFFECT = SET_LIGHT_EFFECT_DATA,
        SET_USER_MODE_KEY_EVENT = SET_KEYBOARD_ON_OFF,
        SET_MACRO_KEY = 0x02
    }
}
