using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.Core.Utilities.Notification
{
    /// <summary>
    /// Reads the user's notification choices that the settings screen writes under
    /// HKEY_CURRENT_USER\Software\IXVEVO\OMEN Ally\Settings: the global switch
    /// "NotificationEnabledSettings" and the per-category JSON list "UserNotificationSettings"
    /// (entries with "category" and "enableAlerts").
    /// </summary>
    public class NotificationsSettingsRegistry : INotificationsSettingsProvider
    {
        private const string REGISTRY_PATH = @"Software\IXVEVO\OMEN Ally\Settings";
        private const string NOTIFICATION_SETTINGS_KEY = "NotificationEnabledSettings";
        private const string NOTIFICATION_SETTINGS_SUB_KEY = "UserNotificationSettings";

        /// <summary>
        /// Notifications count as enabled unless stored otherwise: a missing key, global value or
        /// category entry leaves the type enabled.
        /// </summary>
        public bool IsNotificationTypeEnabled(string notificationType)
        {
            using (RegistryKey localKey = Registry.CurrentUser.OpenSubKey(REGISTRY_PATH))
            {
                if (localKey == null)
                {
                    return true;
                }

                object notificationEnabled = localKey.GetValue(NOTIFICATION_SETTINGS_KEY);
                if (notificationEnabled != null && !Convert.ToBoolean(notificationEnabled))
                {
                    return false;
                }

                object userSetting = localKey.GetValue(NOTIFICATION_SETTINGS_SUB_KEY);
                if (userSetting == null)
                {
                    return true;
                }

                var settings = JsonConvert.DeserializeObject<List<JObject>>(userSetting.ToString());
                var entry = settings?.LastOrDefault(x => (string)x["category"] == notificationType);
                return entry?["enableAlerts"] == null || (bool)entry["enableAlerts"];
            }
        }
    }
}
