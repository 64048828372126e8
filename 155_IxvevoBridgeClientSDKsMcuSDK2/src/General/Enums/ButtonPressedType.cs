/*
 * Maps byte codes to the button or key event a device reports. Mouse buttons run 1 to 0x0B, a DPI
 * change is 0x10, keyboard keys start at 0x20 and the five macro buttons run 0x30 to 0x34.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    public enum ButtonPressedType : byte
    {
        UNDEFINED = 0,
        MOUSE_BUTTON_LEFT = 1,
        MOUSE_BUTTON_RIGHT = 2,
        MOUSE_BUTTON_MIDDLE = 3,
        MOUSE_BUTTON_S1 = 4,
        MOUSE_BUTTON_S2 = 5,
        MOUSE_BUTTON_DPI_UP = 6,
        MOUSE_BUTTON_DPI_DOWN = 7,
        MOUSE_BUTTON_S3 = 8,
        MOUSE_BUTTON_S4 = 9,
        MOUSE_BUTTON_TILE_LEFT = 0x0A,
        MOUSE_BUTTON_TILE_RIGHT = 0x0B,
        MOUSE_DPI_CHANGE = 0x10,
        OMEN_KEY = 0x20,
        WIN_LOGO_KEY = 0x21,
        LED_ON_OFF = 0x22,
        LIGHTING_CHANGE = 0x23,
        BRIGHTNESS_CHANGE = 0x24,
        WIRELESS_ENCRYPTION = 0x25,
        MACRO_BUTTON01 = 0x30,
        MACRO_BUTTON02 = 0x31,
        MACRO_BUTTON03 = 0x32,
        MACRO_BUTTON04 = 0x33,
        MACRO_BUTTON05 = 0x34,
    }
}
