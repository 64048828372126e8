/*
 * Implements the toast-analytics wrapper interface by passing each call straight to one
 * ToastNotificationAnalyticsRepository. The constructor creates that repository with the given
 * read-only and test flags. Each method returns the repository's result unchanged, with no extra
 * checks or state. Because callers can depend on the interface rather than on the concrete
 * repository, the repository can be swapped out.
 */
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Interfaces;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utility
{
    public class ToastNotificationAnalyticsRepositoryWrapper : IToastNotificationAnalyticsRepositoryWrapper
    {
        /// <summary>
        /// The only state; it is created once in the constructor and reused by every method.
        /// </summary>
        readonly ToastNotificationAnalyticsRepository _toastNotificationAnalyticsRepository;

        /// <summary>
        /// Test mode defaults to false for callers that pass only the read-only flag.
        /// </summary>
        public ToastNotificationAnalyticsRepositoryWrapper(bool isReadonly) : this(isReadonly, false) { }

        public ToastNotificationAnalyticsRepositoryWrapper(bool isReadonly, bool isTest)
        {
            // The flags are forwarded unchanged, so a read-only wrapper gives a read-only
            // repository.
            _toastNotificationAnalyticsRepository = new ToastNotificationAnalyticsRepository(isReadonly, isTest);
        }

        public bool AddToastAnalytics(ToastNotificationAnalytics toastAnalytics)
        {
            return _toastNotificationAnalyticsRepository.AddToastAnalytics(toastAnalytics);
        }

        public ToastNotificationAnalytics GetToastNotificationAnalyticsById(string notificationId)
        {
            return _toastNotificationAnalyticsRepository.GetToastNotificationAnalyticsById(notificationId);
        }

        /// <summary>
        /// Each update method takes the notification id and a count value and returns the
        /// repository's success flag as is.
        /// </summary>
        public bool UpdateToastBlockForAllAnalytics(string notificationId, long toastBlockForAll)
        {
            return _toastNotificationAnalyticsRepository.UpdateToastBlockForAllAnalytics(notificationId, toastBlockForAll);
        }

        public bool UpdateToastBlockForOGHAnalytics(string notificationId, long toastBlockForOGH)
        {
            return _toastNotificationAnalyticsRepository.UpdateToastBlockForOGHAnalytics(notificationId, toastBlockForOGH);
        }

        public bool UpdateToastClickAnalytics(string notificationId, long toastClick)
        {
            return _toastNotificationAnalyticsRepository.UpdateToastClickAnalytics(notificationId, toastClick);
        }

        public bool UpdateToastDismissAnalytics(string notificationId, long toastDismiss)
        {
            return _toastNotificationAnalyticsRepository.UpdateToastDismissAnalytics(notificationId, toastDismiss);
        }

        public bool UpdateToastReshowAnalytics(string notificationId, long toastReshow)
        {
            return _toastNotificationAnalyticsRepository.UpdateToastReshowAnalytics(notificationId, toastReshow);
        }

        public bool UpdateToastShownAnalytics(string notificationId, long toastShown)
        {
            return _toastNotificationAnalyticsRepository.UpdateToastShownAnalytics(notificationId, toastShown);
        }
    }
}
