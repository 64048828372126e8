/*
 * Decides whether a notification may be shown. A notification at the highest priority always
 * passes. Any other notification passes only if the duration check in NotificationsBgUtility
 * allows it.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Notifications.Background
{
    public class EventBasedNotification : IExtendedNotifications
    {
        private NotificationsRepository _notificationsRepository;

        /// <summary>
        /// Created on first access with a false argument and reused after that.
        /// </summary>
        internal virtual NotificationsRepository NotificationsRepository
        {
            get
            {
                if (_notificationsRepository == null)
                {
                    _notificationsRepository = new NotificationsRepository(false);
                }
                return _notificationsRepository;
            }
        }
        public bool CheckNotificationEligibilityToShow(Notification notificationObj)
        {
            this.LogInfo("CheckNotificationEligibilityToShow - from OmenCommonNotification.");

            // An exact priority match skips the duration check entirely.
            if (notificationObj.Priority == NotificationConstants.HIGHEST_PRIORITY_NOTIFICATION)
            {
                this.LogInfo("CheckNotificationEligibilityToShow - It's high priority notification.");
                return true;
            }

            return CheckEligibilityAsPerDuration();
        }

        /// <summary>
        /// This is virtual so that a subclass can replace the duration check, and a new utility is
        /// created for each call.
        /// </summary>
        internal virtual bool CheckEligibilityAsPerDuration()
        {
            return new NotificationsBgUtility().CheckEligibilityAsPerDuration();
        }
    }
}
