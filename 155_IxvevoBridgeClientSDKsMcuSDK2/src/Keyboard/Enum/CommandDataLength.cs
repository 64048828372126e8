/*
 * These hold the same values as the general CommandDataLength under other names; for example,
 * SET_LIGHTING_EFFECT_DATA here and SET_LIGHTING_EFFECT there are both 0x24.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum CommandDataLength : byte
    {
        SET_LIGHTING_EFFECT_DATA = 0x24,

        SET_EFFECT_DATA_STORE_TO_FLASH = 0x02,

        SET_INDIVIDUAL_LED_ONOFF = 0x12,

        RESTORE_LIGHTING_SETTING_TO_DEFAULT = 0x04,

        SET_ALL_KEYBOARD_BRIGHTNESS = 0x01,
    }
}
