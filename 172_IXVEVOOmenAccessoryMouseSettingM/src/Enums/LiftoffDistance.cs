/*
 * UI lift-off levels, which LiftDistanceConverter maps to SDK cut-off levels.
 */
namespace IXVEVO.Omen.AccessoryMouseSettingModuleV2.Enums
{
    public enum LiftoffDistance
    {
        Low,
        High
    }
}
