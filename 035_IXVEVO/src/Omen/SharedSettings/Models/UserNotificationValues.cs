namespace IXVEVO.Omen.SharedSettings.Models
{
    /// <summary>
    /// Display choice of a notification category as a number; the first three follow the order of
    /// NotificationAlertType, and 2 (COMBINED) is the default.
    /// </summary>
    public enum UserNotificationValues
    {
        FLOATING_WINDOW,
        TOAST_NOTIFICATION,
        COMBINED,
        NOTIFICATION_DISABLED,
    }
}
