/*
 * Byte length values. COLOR_PAGE_1 and COLOR_PAGE_2 share 60 and COLOR_PAGE_3 is 24, for 144
 * across the three pages.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum BLengthLow : byte
    {
        SET_KEYBOARD_ON_OFF = 0x01,
        ENABLE_SW_SET_GET = 0x02,
        READ_DEVICE_INFO = 0x08,
        SET_LED_ON_OFF = 0x12,
        SET_LIGHTING_EFFECT_DATA = 0x16,
        REPORT_SET_AUDIO_ANIM_DATA = 8,

        COLOR_PAGE_1 = 60,
        COLOR_PAGE_2 = 60,
        COLOR_PAGE_3 = 24
    }
}
