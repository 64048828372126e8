/*
 * Driver results: 0 is success, -1 is unsupported, 1 to 8 are errors, and 0x00020001 is a separate
 * initial-error code.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum ResultCodes
    {
        Driver_Error_NotSupport = -1,
        Driver_Success = 0,
        Driver_Error_General = 1,
        Driver_Init_Error,
        Driver_Create_Error,
        Driver_Render_Zero,
        Driver_Capture_Zero,
        Driver_Render_NULL,
        Driver_Capture_NULL,
        Driver_Error_Exception,
        ACL_ERROR_INITIAL = 0x00020001,
    }
}
