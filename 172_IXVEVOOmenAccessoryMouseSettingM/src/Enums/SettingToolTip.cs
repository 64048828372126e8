/*
 * Four members, one per setting: DPI, indicator, polling, lift-off.
 */
namespace IXVEVO.Omen.AccessoryMouseSettingModuleV2.Enums
{
    public enum SettingToolTip
    {
        SensitivityDPI,
        DpiIndicator,
        PollingRate,
        LiftoffDistance
    }
}
