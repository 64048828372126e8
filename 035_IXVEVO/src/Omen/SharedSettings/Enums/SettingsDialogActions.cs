/*
 * Dialog actions for settings, which currently have a single member, ShowDialog.
 */
namespace IXVEVO.Omen.SharedSettings.Enums
{
    public enum SettingsDialogActions
    {
        ShowDialog,
    }

}
