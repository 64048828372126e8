/*
 * Dialog button values: None (0), One (1), Two (2).
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    public enum AnnouncementDialogButtons
    {
        None = 0,
        One,
        Two
    }
}
