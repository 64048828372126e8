/*
 * Byte command indexes. The values are not unique: SET_AUDIO_PARAMETERS equals DEVICE_INFO (0x01)
 * and GET_AUDIO_PARAMETERS equals KEYBOARD_KEY_STATUS (0x02), so an index alone does not tell
 * which of the two is meant.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    internal enum CommandIndex : byte
    {
        DEVICE_INFO = 0x01,
        KEYBOARD_KEY_STATUS = 0x02,
        MOUSE_DPI_INFO = 0x03,
        RESTORE_MACRO_KEY_SETTING_TO_DEFAULT = 0x06,
        RESTORE_LIGHTING_SETTING_TO_DEFAULT = 0x07,
        RESTORE_DEVICE_SETTING_TO_DEFAULT = 0x08,
        MOUSE_SURFACE_CALIBRATION = 0x0E,
        MOUSE_SURFACE_CALIBRATION_VALUE = 0x0F,
        MOUSE_ANGLE_SNAPPING_LEVEL = 0x10,
        BATTERY = 0x0A,
        WIRELESS = 0x0B,
        STORE_TO_FLASH_ALL_DEVICE_SETTINGS = 0x12,
        SET_AUDIO_PARAMETERS = 0x01,
        GET_AUDIO_PARAMETERS = 0x02,
        DISPLAY_AUDIO_EQ_DATA = 0x04
    }
}
