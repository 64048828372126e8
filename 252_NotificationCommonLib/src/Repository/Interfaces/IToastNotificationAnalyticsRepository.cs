using NotificationCommonLib.Models;
using System;

namespace NotificationCommonLib.Repository.Interfaces
{
    /// <summary>
    /// This interface defines the generic behaviours of ToastNotificationAnalytics Class in an Entitiy framework and contains all DBO layer access methods
    /// </summary>
    public interface IToastNotificationAnalyticsRepository
    {
        /// <summary>
        /// This method will be used to get toast notification analytics info.
        /// </summary>
        ToastNotificationAnalytics GetToastNotificationAnalyticsById(string notificationId);

        /// <summary>
        ///This interface will update toast shown analytics. 
        /// </summary>
        bool UpdateToastShownAnalytics(string notificationId, Int64 toastShown);

        /// <summary>
        ///This interface will update toast Click analytics. 
        /// </summary>
        bool UpdateToastClickAnalytics(string notificationId, Int64 toastClick);

        /// <summary>
        ///This interface will update toast ReShow analytics. 
        /// </summary>
        bool UpdateToastReshowAnalytics(string notificationId, Int64 toastReshow);

        /// <summary>
        ///This interface will update toast Dismiss analytics.
        /// </summary>
        bool UpdateToastDismissAnalytics(string notificationId, Int64 toastDismiss);

        /// <summary>
        /// This interface will update toast Block For All analytics. 
        /// </summary>
        bool UpdateToastBlockForAllAnalytics(string notificationId, Int64 toastBlockForAll);

        /// <summary>
        /// This interface will update toast Block For OGH analytics. 
        /// </summary>
        bool UpdateToastBlockForOGHAnalytics(string notificationId, Int64 toastBlockForOGH);
    }
}
