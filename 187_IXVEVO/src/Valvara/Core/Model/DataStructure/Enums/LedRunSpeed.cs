/*
 * Three run speeds, 0 to 2; Slow, Medium and Fast are aliases of the same values.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    /// <summary>
    /// Defines LED run speed.
    /// </summary>
    public enum LedRunSpeed
    {
        LED_RUN_SPEED_SLOW = 0,
        LED_RUN_SPEED_MEDIUM,
        LED_RUN_SPEED_FAST,
        Slow = LED_RUN_SPEED_SLOW,
        Medium = LED_RUN_SPEED_MEDIUM,
        Fast = LED_RUN_SPEED_FAST,
    };
}
