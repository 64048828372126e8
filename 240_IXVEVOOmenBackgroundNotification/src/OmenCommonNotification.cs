/*
 * Marks a notification as eligible for immediate sending only when its Priority equals the
 * highest-priority constant; every other priority is declined.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using NotificationCommonLib.Models;
using NotificationCommonLib.Utilities;

namespace IXVEVO.Omen.Background.NotificationBg
{
    public class OmenCommonNotification : IExtendedNotifications
    {
        public bool CheckNotificationEligibilityToShow(Notification notificationObj)
        {
            this.LogInfo($"{nameof(CheckNotificationEligibilityToShow)} - from OmenCommonNotification.", nameof(CheckNotificationEligibilityToShow));

            // Only an exact match counts, so no other value passes, whether higher or lower.
            if (notificationObj.Priority == NotificationConstants.HIGHEST_PRIORITY_NOTIFICATION)
            {
                this.LogInfo($"{nameof(CheckNotificationEligibilityToShow)} - It's high priority notification.", nameof(CheckNotificationEligibilityToShow));
                return true;
            }
            return false;
        }
    }
}
