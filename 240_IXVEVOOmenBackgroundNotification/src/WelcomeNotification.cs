/*
 * Decides whether the welcome notification may be shown. All three conditions must hold: no
 * welcome timestamp recorded, an app launch count of zero or less, and enough whole days since
 * first Windows login to meet the notification's ShowAfterDays. Launch count and date conversion
 * come from NotificationsBgUtility.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using NotificationCommonLib.Models;
using System;

namespace IXVEVO.Omen.Background.NotificationBg
{
    public class WelcomeNotification : IExtendedNotifications
    {
        /// <summary>
        /// Nothing in this class assigns the field, so the property below creates a new utility on
        /// each access.
        /// </summary>
        private readonly NotificationsBgUtility _notificationsBgUtility;
        internal virtual NotificationsBgUtility NotificationsBgUtility
        {
            get
            {
                return _notificationsBgUtility ?? new NotificationsBgUtility();
            }
        }

        public bool CheckNotificationEligibilityToShow(Notification notificationObj)
        {
            this.LogInfo($"{nameof(CheckNotificationEligibilityToShow)} - from WelcomeNotification.", nameof(CheckNotificationEligibilityToShow));
            return CheckWelcomeNotificationEligibleToShow(notificationObj);
        }

        public bool CheckWelcomeNotificationEligibleToShow(Notification notificationObj)
        {
            // Example: with ShowAfterDays 3 and first login 5 days ago, 5 >= 3 passes, but any
            // recorded welcome timestamp or a positive launch count still blocks it.
            if (!IsWelcomeShown() && GetAppLaunchCount() <= 0 && DaysSinceFirstLogin() >= notificationObj.ShowAfterDays)
            {
                return true;
            }
            return false;
        }

        internal virtual long GetAppLaunchCount()
        {
            return NotificationsBgUtility.GetAppLaunchCount();
        }

        private bool IsWelcomeShown()
        {

            (this).LogInfo($"WelcomeShownTimestamp: {NotificationStore.WelcomeShownTimestamp}", $"{nameof(IsWelcomeShown)}");
            // Any positive stored timestamp counts as shown.
            return NotificationStore.WelcomeShownTimestamp > 0;
        }

        internal int DaysSinceFirstLogin()
        {
            // The stored first-login value is read as Unix seconds. span.Days truncates, so 2 days
            // 23 hours counts as 2.
            TimeSpan span = DateTime.UtcNow.Subtract(NotificationsBgUtility.ConvertSecondsToDateTime(NotificationStore.WindowsFirstLoginDateTime));

            this.LogInfo($"{nameof(DaysSinceFirstLogin)}: {span.Days}", nameof(DaysSinceFirstLogin));
            return span.Days;
        }
    }
}
