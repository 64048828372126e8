/*
 * Speedrun is 0 and Countdown 1; OFF, Elapsed and None take 255 to 257.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum TimerType
    {
        Speedrun,
        Countdown,
        OFF = 255,
        Elapsed = 256,
        None = 257,
    }
}
