/*
 * Names the four mouse settings that a tooltip can refer to.
 */
namespace IXVEVO.Omen.AccessoryMouseSettingModule.Enums
{
    public enum SettingToolTip
    {
        SensitivityDPI,
        DpiIndicator,
        PollingRate,
        LiftoffDistance
    }
}
