/*
 * Byte command type codes. Most getter codes are their setter code plus 0x80; for example,
 * SET_LIGHTING_EFFECT_INFO 0x03 pairs with GET_LIGHTING_EFFECT_INFO 0x83.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    internal enum CommandType : byte
    {
        /// <summary>
        /// Shares 0x01 with SET_DEVICE_INFO_AND_SETTINGS.
        /// </summary>
        REGISTER_AUTOREPORT = 0x01,

        SET_DEVICE_INFO_AND_SETTINGS = 0x01,
        SET_MACRO_KEY_DATA = 0x02,
        SET_LIGHTING_EFFECT_INFO = 0x03,
        SET_LIGHTING_INDIVIDUAL_LED = 0x04,
        SET_COLOR_CALIBRATION_VARIABLES = 0x0E,
        SET_AUDIO_SW_EQ = 0x06,

        /// <summary>
        /// This is 0x80, not 0x81, so it breaks the setter-plus-0x80 pattern.
        /// </summary>
        GET_DEVICE_INFO_AND_SETTINGS = 0x80,
        GET_MACRO_KEY_DATA = 0x82,
        GET_LIGHTING_EFFECT_INFO = 0x83,
        GET_COLOR_CALIBRATION_VARIABLES = 0x8E,
        GET_AUDIO_SW_EQ = 0x86,

        STORE_LIGHTING_EFFECT_TO_FLASH = 0x0A,
        SET_LIGHTING_EFFECT_SYNC = 0x0B,
        SET_WHOLE_KEYBOARD_BRIGHTNESS = 0x0C,
        AUDIO_COMMANDS = 0x11,
        OTHER_COMMANDS = 0x10,
    }
}
