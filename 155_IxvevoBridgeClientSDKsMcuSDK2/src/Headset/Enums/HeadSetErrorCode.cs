/*
 * Int HID result codes. 0 means the write succeeded, and 1 to 4 each name one failure.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Enums
{
    public enum HeadSetErrorCode:int
    {
        HID_WriteSuccess = 0x00,
        HID_OpenHandleError = 0x01,
        HID_WriteError = 0x002,
        HID_ReadNull = 0x003,
        HID_ValueError = 0x004
    }
}
