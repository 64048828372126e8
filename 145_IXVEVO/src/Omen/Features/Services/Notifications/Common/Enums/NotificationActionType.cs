namespace IXVEVO.Omen.Features.Services.Notifications.Common.Enums
{
    /// <summary>
    /// What a stored notification does, kept in the NotificationAction column: a plain
    /// notification that navigates (listed in the app), a custom one shown on request, or one
    /// kept hidden.
    /// </summary>
    public enum NotificationActionType
    {
        NAVIGATION = 0,
        ShowNotification = 1,
        HiddenNotification = 2
    }
}
