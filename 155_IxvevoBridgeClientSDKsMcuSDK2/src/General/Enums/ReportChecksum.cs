/*
 * Every pair starts with 0xEC. The second byte separates success (0xAC), failure (0xFA) and
 * auto-report (0xBD).
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    internal enum ReportChecksum : byte
    {
        SUCCESS_DATA0 = 0xEC,
        SUCCESS_DATA1 = 0xAC,

        FAIL_DATA0 = 0xEC,
        FAIL_DATA1 = 0xFA,

        AUTO_REPORT_DATA0 = 0xEC,
        AUTO_REPORT_DATA1 = 0xBD,
    }
}
