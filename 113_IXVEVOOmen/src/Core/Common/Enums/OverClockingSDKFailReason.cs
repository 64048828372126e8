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
        HWIDError = 8,
        RebootDuringInstall = 9,
        XTUFunctionLost = 10,
        XTUNotExisted = 11,
        XTUNotRunning = 12,
        XTUOOD = 13,
        XTUSDKFail = 14,
        // Named by 071 OverclockingModule (the SDK library or the VC runtime it needs is missing); numbers follow on.
        DllNotFound = 15,
        VcRedistInvalidVersion = 16,
        // Named by 190 AutoOverclockingModule (tuning disabled by the maker; a 24-pin power supply limit); numbers follow on.
        HP_DISABLED = 17,
        Intel_24PSU = 18,
    }
}
