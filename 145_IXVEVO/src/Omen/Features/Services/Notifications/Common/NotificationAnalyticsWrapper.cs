/*
 * Instance implementation of INotificationAnalyticsWrapper whose every member forwards unchanged
 * to the static NotificationAnalytics class. Callers holding the interface get the same behaviour,
 * ordering and error handling as the static methods.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common
{
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Features.Services.Notifications.Common.Models;

    public class NotificationAnalyticsWrapper : INotificationAnalyticsWrapper
    {
        /// <summary>
        /// Reads the static property, so each access here also yields a newly constructed helper.
        /// </summary>
        public NotificationAnalyticsNSHelper NotificationAnalyticsNSHelper => NotificationAnalytics.NotificationAnalyticsNSHelper;

        public bool ShouldEnableAnalyticsToNotificationService => NotificationAnalytics.ShouldEnableAnalyticsToNotificationService;

        public void HandleAnalyticsForMS(Notification notification, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent)
        {
            NotificationAnalytics.HandleAnalyticsForMS(notification, microsoftStoreCustomEvent);
        }

        /// <summary>
        /// Defaults match the static method, so omitted arguments produce a non-reshow submission
        /// with no event action.
        /// </summary>
        public void SubmitAnalytics(Notification notification, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent, bool reshowBlocked = false, string eventAction = null)
        {
            NotificationAnalytics.SubmitAnalytics(notification, microsoftStoreCustomEvent, reshowBlocked, eventAction);
        }

        public void SubmitGAAnalytics(Notification notification)
        {
            NotificationAnalytics.SubmitGAAnalytics(notification);
        }

        public void SubmitNotificationAnalytics()
        {
            NotificationAnalytics.SubmitNotificationAnalytics();
        }

        public void SubmitReceiveAnalytics(Notification notification)
        {
            NotificationAnalytics.SubmitReceiveAnalytics(notification);
        }

        public void SubmitShownAnalytics(Notification notification, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent, bool isUserNotification)
        {
            NotificationAnalytics.SubmitShownAnalytics(notification, microsoftStoreCustomEvent, isUserNotification);
        }
    }
}
