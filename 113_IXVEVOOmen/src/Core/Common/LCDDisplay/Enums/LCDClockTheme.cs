/*
 * Clock faces for the LCD display, lettered ClockA through ClockE.
 */
namespace IXVEVO.Omen.Core.Common.LCDDisplay.Enums
{
    public enum LCDClockTheme
    {
        ClockA,
        ClockB,
        ClockC,
        ClockD,
        ClockE
    }
}
