/*
 * Names the three actions a settings button can trigger.
 */
namespace IXVEVO.Omen.TurbulencePerformanceModule.Enums
{
    public enum ButtonActions
    {
        APPLY,
        DISCARD_CHANGES,
        RESET_DEFAULT
    }
}
