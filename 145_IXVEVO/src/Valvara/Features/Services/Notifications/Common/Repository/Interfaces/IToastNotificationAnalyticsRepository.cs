/*
 * Declares per-notification toast analytics storage: it reads a record by notification id and
 * writes one long counter at a time for shown, click, reshow, dismiss and two block actions. It
 * offers no add method; the wrapper interface adds AddToastAnalytics.
 */
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Interfaces
{
    public interface IToastNotificationAnalyticsRepository
    {
        ToastNotificationAnalytics GetToastNotificationAnalyticsById(string notificationId);

        bool UpdateToastShownAnalytics(string notificationId, long toastShown);

        bool UpdateToastClickAnalytics(string notificationId, long toastClick);

        bool UpdateToastReshowAnalytics(string notificationId, long toastReshow);

        bool UpdateToastDismissAnalytics(string notificationId, long toastDismiss);

        bool UpdateToastBlockForAllAnalytics(string notificationId, long toastBlockForAll);

        bool UpdateToastBlockForOGHAnalytics(string notificationId, long toastBlockForOGH);
    }
}
