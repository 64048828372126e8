namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// SUCCESS is 0; any nonzero value is a failure reason, so keep SUCCESS first.
    /// </summary>
    public enum OverClockingSDKFailReason
    {
        SUCCESS,
        SERVICE_NOT_RUNNING,
        SERVICE_NOT_FOUND,
        SERVICE_VER_OUT_OF_DATE,
        HARDWARE_ID_ERROR,
        UNEXPECTED_REBOOT,
        INIT_FAIL,
        SERVICE_FUNCTION_LOST,
    }
}
