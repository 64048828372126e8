/*
 * Declares one check that decides whether a given Notification is eligible to be shown.
 */
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;

namespace IXVEVO.Omen.Features.Services.Notifications.Background
{
    public interface IExtendedNotifications
    {
        bool CheckNotificationEligibilityToShow(Notification notificationObj);
    }
}
