namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    /// <summary>
    /// Alert types as NotificationSettingsUtility.IsNotificationSettingsEnabled takes them.
    /// </summary>
    public static class NotificationEventTypes
    {
        public const string Floating = "floating";
    }
}
