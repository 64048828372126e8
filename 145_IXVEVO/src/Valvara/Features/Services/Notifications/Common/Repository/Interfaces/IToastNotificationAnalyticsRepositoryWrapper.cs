/*
 * Mirrors the analytics repository's read and its six counter updates, and adds AddToastAnalytics,
 * which creates a record from a ToastNotificationAnalytics object. Each update takes the
 * notification id and a long value for a single field and returns bool success. Changing several
 * counters therefore takes several separate calls.
 */
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Interfaces
{
    public interface IToastNotificationAnalyticsRepositoryWrapper
    {
        bool AddToastAnalytics(ToastNotificationAnalytics toastAnalytics);

        ToastNotificationAnalytics GetToastNotificationAnalyticsById(string notificationId);

        bool UpdateToastBlockForAllAnalytics(string notificationId, long toastBlockForAll);

        bool UpdateToastBlockForOGHAnalytics(string notificationId, long toastBlockForOGH);

        bool UpdateToastClickAnalytics(string notificationId, long toastClick);

        bool UpdateToastDismissAnalytics(string notificationId, long toastDismiss);

        bool UpdateToastReshowAnalytics(string notificationId, long toastReshow);

        bool UpdateToastShownAnalytics(string notificationId, long toastShown);
    }
}
