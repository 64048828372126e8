/*
 * Three commands with hex codes 0x1001 to 0x1003: start, stop and working set.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    public enum BackgroundMonitor
    {
        Start = 0x1001,
        Stop = 0x1002,
        WorkingSet = 0x1003
    }
}
