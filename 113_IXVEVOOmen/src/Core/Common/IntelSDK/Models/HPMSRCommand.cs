/*
 * MSR command IDs with explicit values: 53 for monitor, 54 for read, 55 for write.
 */
namespace IXVEVO.Omen.Core.Common.IntelSDK.Models
{
    public enum HPMSRCommand
    {
        MonitorID = 53,
        ReadID = 54,
        WriteID = 55
    }
}
