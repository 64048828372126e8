/*
 * Each value is a single bit in a uint, so flags can be OR-ed together; device settings with the
 * DPI table gives 0x0A.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    public enum StoreToFlashBitmap : uint
    {
        SET_DEVICE_SETTINGS = 0x02,
        SET_KEYBOARD_KEY_STATUS = 0x04,
        SET_MOUSE_DPI_TABLE = 0x08,
        SET_MOUSE_SURFACE_CALIBRATION = 0x8000,
        SET_ANGLE_SNAPPING_LEVEL = 0x10000
    }
}
