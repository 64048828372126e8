using System.Collections.Generic;
using NotificationCommonLib.Models;

namespace NotificationCommonLib.Repository.Interfaces
{
    /// <summary>
    /// This interface defines the behaviour of NotificationTemplate Class in an Entitiy framework and contains all DBO layer access methods
    /// </summary>
    public interface INotificationTemplateRepository
    {
        /// <summary>
        /// This method will used be to verify any DB exists for Notification template or not
        /// </summary>
        /// <param name="category"></param>
        /// <param name="subCategory"></param>
        /// <returns></returns>
        NotificationTemplate GetNotificationTemplate(string category, string subCategory);

        /// <summary>
        /// This method will used be to add notification template in database
        /// </summary>
        /// <param name="notificationTemplateList"></param>
        /// <returns></returns>
        bool Add(List<NotificationTemplate> notificationTemplateList);

        /// <summary>
        /// This method will used be to get all records from the entity
        /// </summary>
        /// <returns>Return list of all notification templates</returns>
        List<NotificationTemplate> Get();

        /// <summary>
        /// This method will used be to delete all records from the entity
        /// </summary>
        /// <returns>Returns true if entity and all records deleted from database</returns>
        bool DeleteAll();
    }
}
