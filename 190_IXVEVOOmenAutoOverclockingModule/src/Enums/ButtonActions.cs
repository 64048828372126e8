/*
 * The actions a dialog button can request: apply, cancel or save a preset.
 */
namespace IXVEVO.Omen.AutoOverclockingModule.Enums
{
    public enum ButtonActions
    {
        APPLY,
        CANCEL,
        SAVEPRESET
    }
}
