/*
 * Which hardware the LCD system view shows: CPU, GPU, RAM, fan or storage.
 */
namespace IXVEVO.Omen.Core.Common.LCDDisplay.Enums
{
    public enum LCDSystemMonitorMode
    {
        CPU,
        GPU,
        Ram,
        Fan,
        Storage
    }
}
