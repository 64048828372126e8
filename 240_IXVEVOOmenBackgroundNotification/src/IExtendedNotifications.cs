/*
 * Declares the single eligibility check that the priority engine calls on each notification,
 * through a category-based factory, before any duration rules apply.
 */
using NotificationCommonLib.Models;
using NotificationCommonLib.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Background.NotificationBg
{
    public interface IExtendedNotifications
    {

        bool CheckNotificationEligibilityToShow(Notification notificationObj);
    }
}
