/*
 * Names the three page buttons: apply, discard changes and reset to defaults.
 */
namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.Enums
{
    public enum ButtonActions
    {
        APPLY,
        DISCARD_CHANGES,
        RESET_DEFAULT
    }
}
