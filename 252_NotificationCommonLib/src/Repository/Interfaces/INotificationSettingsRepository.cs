using System.Collections.Generic;
using NotificationCommonLib.Models;

namespace NotificationCommonLib.Repository.Interfaces
{
    /// <summary>
    /// This interface defines the behaviour of OmenNotificationSettings class in an Entitiy framework and contains all DBO layer access methods
    /// </summary>
    public interface INotificationSettingsRepository
    {
        /// <summary>
        /// This method will used be to verify any DB exists for Notification settings or not
        /// </summary>
        /// <param name="category">Notification settings category</param>
        /// <returns> Return Omen notification settings if available in database </returns>
        OmenNotificationSettings GetNotificationSettings(string category);

        /// <summary>
        /// This method will used be to add notification settings in database
        /// </summary>
        /// <param name="notificationSettingsList"></param>
        /// <returns>Returns true if all notification settings added to db sucessfully</returns>
        bool Add(List<OmenNotificationSettings> notificationSettingsList);

        /// <summary>
        /// This method will used be to get all records from the entity
        /// </summary>
        /// <returns>Return list of all notification settings entity</returns>
        List<OmenNotificationSettings> Get();

        /// <summary>
        /// This method will used be to update notification setting for an entity
        /// </summary>
        /// <param name="notificationCategory"></param>
        /// <param name="alertStyle"></param>
        /// <param name="enableNotification"></param>
        /// <returns>Returns true if notification settings associated with an entity updated in database</returns>
        bool Update(string notificationCategory, string alertStyle, string enableNotification);

        /// <summary>
        /// This method will used be to delete all records from the database
        /// </summary>
        /// <returns>Returns true if entity and all associated object deleted from database</returns>
        bool DeleteAll();
    }
}
