/*
 * Lists the notification alert kinds, floating or toast, with ALL meaning both.
 */
namespace IXVEVO.Omen.SharedSettings.Models
{
    public enum NotificationAlertType
    {
        FLOATING,
        TOAST,
        ALL,
    }
}
