/*
 * Declares enums for the settings buttons (apply, discard, restore) and the selectable cooling
 * modes.
 */
namespace IXVEVO.Omen.AccessoryHeadsetCoolingModule.Enums
{
    public enum CommonButtonActions
    {
        Apply,
        Discard,
        Restore
    }

    public enum CoolingMode
    {
        None,
        Medium,
        Max,
        Off,
        Min
    }
}
