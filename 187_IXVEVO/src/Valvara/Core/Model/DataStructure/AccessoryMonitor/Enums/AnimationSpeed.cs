/*
 * Lists animation speeds numbered 1 to 19: five graded speeds, Revert, timed steps from 5 seconds
 * to 1 hour, then Fastest and Slowest. No member has 0, so a default value names none.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum AnimationSpeed
    {
        Slow = 1,
        Slow_Medium = 2,
        Medium = 3,
        Medium_Fast = 4,
        Fast = 5,
        Revert = 6,
        Seconds_5 = 7,
        Seconds_10 = 8,
        Seconds_30 = 9,
        Seconds_45 = 10,
        Minutes_1 = 11,
        Minutes_5 = 12,
        Minutes_10 = 13,
        Minutes_20 = 14,
        Minutes_30 = 15,
        Minutes_45 = 16,
        Hours_1 = 17,
        Fastest = 18,
        Slowest = 19,
    }
}
