namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.Enums
{
    /// <summary>
    /// Success is 0 and errors are negative, except ERROR_UNKNOWN at positive 255. Codes -5 to -7
    /// are undefined.
    /// </summary>
    enum SEAPOCOMAPI_MESSAGE
    {
        SEAPOCOMAPI_ERROR_SUCCESS = 0,
        SEAPOCOMAPI_ERROR_INVALID_HANDLE = -1,
        SEAPOCOMAPI_ERROR_INVALID_APO_TYPE = -2,
        SEAPOCOMAPI_ERROR_INVALID_PARAMETER_ID = -3,
        SEAPOCOMAPI_ERROR_INVALID_PARAMETER_VALUE = -4,
        SEAPOCOMAPI_ERROR_PRESET_DOESNT_EXIST = -8,
        SEAPOCOMAPI_ERROR_APO_TYPE_NOT_SET = -9,
        SEAPOCOMAPI_ERROR_WINDOWS_ERRORCODE = -256,
        SEAPOCOMAPI_ERROR_UNKNOWN = 255
    }
}
