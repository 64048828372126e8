/*
 * HID result codes 0 to 4, plus two aliases: Success equals HID_WriteSuccess (0) and IS_BUSY is 5.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum HeadSetErrorCode
    {
        HID_WriteSuccess,
        HID_OpenHandleError,
        HID_WriteError,
        HID_ReadNull,
        HID_ValueError,
        Success = HID_WriteSuccess,
        IS_BUSY = HID_ValueError + 1
    }
}
