namespace IXVEVO.Omen.Features.Services.Notifications.Common
{
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Features.Services.Notifications.Common.Models;

    /// <summary>
    /// Notification analytics as an instance service, so callers can be given a test double.
    /// </summary>
    public interface INotificationAnalyticsWrapper
    {
        NotificationAnalyticsNSHelper NotificationAnalyticsNSHelper { get; }

        bool ShouldEnableAnalyticsToNotificationService { get; }

        void HandleAnalyticsForMS(Notification notification, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent);

        void SubmitAnalytics(Notification notification, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent, bool reshowBlocked = false, string eventAction = null);

        void SubmitGAAnalytics(Notification notification);

        void SubmitNotificationAnalytics();

        void SubmitReceiveAnalytics(Notification notification);

        void SubmitShownAnalytics(Notification notification, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent, bool isUserNotification);
    }
}
