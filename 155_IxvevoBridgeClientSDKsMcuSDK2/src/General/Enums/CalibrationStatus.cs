/*
 * Byte status codes numbered from 0 in declared order, so CALIBRATION_SUCCESS is 1 and the
 * stop-command failure is 4.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    public enum CalibrationStatus : byte
    {
        CALIBRATION_START = 0,
        CALIBRATION_SUCCESS,
        CALIBRATION_FAIL_RELEASE_BUTTON,
        CALIBRATION_FAIL_TIMEOUT,
        CALIBRATION_FAIL_BY_STOP_COMMAND,
    }
}
