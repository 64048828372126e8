/*
 * Visual styles for the LCD system monitor view, with Classic as the default 0.
 */
namespace IXVEVO.Omen.Core.Common.LCDDisplay.Enums
{
    public enum LCDSystemMonitorTheme
    {
        Classic,
        GradientScale,
        BloodTank,
        BlurLight,
        GradientScaleDotted
    }
}
