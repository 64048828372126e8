namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    /// <summary>
    /// Values of a notification's ShownState column, as GetNotificationState maps the server
    /// state text: 2 means the user has read it.
    /// </summary>
    public static class ShownState
    {
        public const int READ = 2;
    }
}
