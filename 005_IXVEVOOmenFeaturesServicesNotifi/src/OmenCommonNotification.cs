/*
 * Decides whether a notification qualifies for immediate sending. It qualifies if its Priority
 * equals NotificationConstants.HIGHEST_PRIORITY_NOTIFICATION. It also qualifies if its
 * ShowAfterDays is positive and exactly equals the whole days since first Windows login.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using System;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Features.Services.Notifications.Background
{
    public class OmenCommonNotification : IExtendedNotifications
    {
        private readonly NotificationsBgUtility _notificationsBgUtility;

        /// <summary>
        /// The backing field is never assigned in this class, so each access creates a new utility
        /// unless a derived class overrides this.
        /// </summary>
        internal virtual NotificationsBgUtility NotificationsBgUtility
        {
            get
            {
                if (_notificationsBgUtility != null)
                    return _notificationsBgUtility;

                return new NotificationsBgUtility();
            }
        }

        public bool CheckNotificationEligibilityToShow(Notification notificationObj)
        {
            this.LogInfo("CheckNotificationEligibilityToShow - from OmenCommonNotification.");

            // Equality makes the day-based case a one-day window: ShowAfterDays 5 qualifies only
            // while 5 to just under 6 days have passed.
            if ((notificationObj.Priority == NotificationConstants.HIGHEST_PRIORITY_NOTIFICATION) || (notificationObj.ShowAfterDays > 0 && DaysSinceFirstLogin() == notificationObj.ShowAfterDays))
            {
                this.LogInfo("CheckNotificationEligibilityToShow - It's high priority notification.");
                return true;
            }

            return false;
        }

        internal int DaysSinceFirstLogin()
        {
            var timeSpan = DateTime.UtcNow.Subtract(NotificationsBgUtility.ConvertSecondsToDateTime(NotificationStore.WindowsFirstLoginDateTime));
            this.LogInfo($"{nameof(DaysSinceFirstLogin)}: {timeSpan.Days}");
            return timeSpan.Days;
        }
    }
}
