/*
 * Contract for reading and writing keyed values and notification settings. The two Update methods
 * report their outcome as a bool.
 */
using IXVEVO.Omen.SharedSettings.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.SharedSettings.Registry
{
    public interface IOmenRegistry
    {
        void SetValue(string keyName, object value);
        /// <summary>
        /// The caller passes the fallback value to use when a key gives no stored value.
        /// </summary>
        object GetValue(string keyName, object defaultValue);
        UserNotificationSettings GetNotificationSettingsFromRegistry();
        bool UpdateNotificationEnabledSettingInRegistry(bool newValue);
        bool UpdateNotificationsSettingsInRegistry(List<NotificationSettings> notificationSettingsList);
    }
}
