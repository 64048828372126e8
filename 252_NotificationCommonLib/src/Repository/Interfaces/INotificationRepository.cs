using System.Collections.Generic;
using NotificationCommonLib.Enums;
using NotificationCommonLib.Models;
using NotificationCommonLib.Utilities;

namespace NotificationCommonLib.Repository.Interfaces
{
    /// <summary>
    /// This is generic interface for notifications.
    /// </summary>
    public interface INotificationRepository
    {
        /// <summary>
        /// This function return list of notifications having particular NotificationSF state.
        /// </summary>
        List<Notification> GetNotificationsByStateFlags(NotificationSF state);

        /// <summary>
        /// This will add notifications coming from server or generated internally.
        /// </summary>
		bool Add(List<Notification> notificationList);

        /// <summary>
        /// This fuction gets all notifications from database.
        /// </summary>
        List<Notification> GetInAppNotifications(string sortMethod = "DESC");

        /// <summary>
        /// This interface will delete all notifications from the database.
        /// </summary>
        bool DeleteAll();


        /// <summary>
        /// This interface will delete all notifications related to current logged in user from the database.
        /// </summary>
        bool Delete();


        /// <summary>
        /// This interface will delete  notifications from the database by id.
        /// </summary>
        bool DeleteByIds(List<string> notificationId);

        bool DeleteUserSpecificNotifications();

        /// <summary>
        /// This interface will get notification by id from the database.
        /// </summary>
        Notification GetById(string notificationId);

        /// <summary>
        ///This interface will update notification by id in the database. 
        /// </summary>
        bool Update(string notificationId, int isRead = (int)NotificationSeenState.Read);
    }
}
