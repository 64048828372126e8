namespace IXVEVO.Omen.Features.Services.Notifications.Common.Enums
{
    /// <summary>
    /// Where a stored notification came from: pushed content the app shows on its own, or a
    /// user notification shown in the notification center. Stored as an int column.
    /// </summary>
    public enum NotificationMainCategory
    {
        NonUIDriven = 0,
        UIDriven = 1
    }
}
