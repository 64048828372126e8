/*
 * Decides whether the welcome notification may be shown. All three conditions must hold: no
 * welcome timestamp is stored, the app launch count is 0 or less, and the whole days since first
 * Windows login are at least the notification's ShowAfterDays.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using System;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Features.Services.Notifications.Background
{
    public class WelcomeNotification : IExtendedNotifications
    {
        private readonly NotificationsBgUtility _notificationsBgUtility;

        /// <summary>
        /// The backing field is never assigned here, so each access builds a new utility unless a
        /// derived class overrides this.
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
            this.LogInfo("CheckNotificationEligibilityToShow - from WelcomeNotification.");

            return CheckWelcomeNotificationEligibleToShow(notificationObj);
        }

        /// <summary>
        /// Example: with ShowAfterDays 0 and first login earlier today, Days is 0 and 0 ≥ 0 holds.
        /// The result is then decided by the welcome and launch-count checks.
        /// </summary>
        public bool CheckWelcomeNotificationEligibleToShow(Notification notificationObj)
        {
            if (!IsWelcomeShown() && GetAppLaunchCount() <= 0 && DaysSinceFirstLogin() >= notificationObj.ShowAfterDays)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Virtual, so a derived class can return a different launch count in place of the one the
        /// utility reads.
        /// </summary>
        internal virtual long GetAppLaunchCount() => NotificationsBgUtility.GetAppLaunchCount();

        private bool IsWelcomeShown()
        {
            this.LogInfo($"WelcomeShownTimestamp: {NotificationStore.WelcomeShownTimestamp}");
            return NotificationStore.WelcomeShownTimestamp > 0;
        }

        /// <summary>
        /// Days truncates, so 1.9 days since first login counts as 1.
        /// </summary>
        internal int DaysSinceFirstLogin()
        {
            var timeSpan = DateTime.UtcNow.Subtract(NotificationsBgUtility.ConvertSecondsToDateTime(NotificationStore.WindowsFirstLoginDateTime));
            this.LogInfo($"{nameof(DaysSinceFirstLogin)}: {timeSpan.Days}");
            return timeSpan.Days;
        }
    }
}
