/*
 * Decides whether an event-driven notification may be shown now: a notification at the highest
 * priority always passes, and any other goes through the duration-based check in
 * NotificationsBgUtility.
 */
namespace IXVEVO.Omen.Background.NotificationBg
{
    using global::NotificationCommonLib.Models;
    using global::NotificationCommonLib.Repository;
    using global::NotificationCommonLib.Utilities;
    using IXVEVO.Omen.Core.Common.Extensions;

    public class EventBasedNotification : IExtendedNotifications
    {
        private NotificationsRepository _notificationsRepository;

        /// <summary>
        /// Built on first access with isForeground false and reused afterwards.
        /// </summary>
        internal virtual NotificationsRepository NotificationsRepository =>
            this._notificationsRepository
            ?? (this._notificationsRepository = new NotificationsRepository(
                    isForeground: false));

        public bool CheckNotificationEligibilityToShow(Notification notificationObj)
        {
            this.LogInfo($"CheckNotificationEligibilityToShow - from OmenCommonNotification.");
            // A null notification throws here, since Priority is read without a check.
            if (notificationObj.Priority == NotificationConstants.HIGHEST_PRIORITY_NOTIFICATION)
            {
                this.LogInfo($"CheckNotificationEligibilityToShow - It's high priority notification.");
                return true;
            }

            return this.CheckEligibilityAsPerDuration();
        }

        internal virtual bool CheckEligibilityAsPerDuration()
        {
            // Virtual so a subclass can replace the duration rule.
            return new NotificationsBgUtility().CheckEligibilityAsPerDuration();
        }
    }
}
