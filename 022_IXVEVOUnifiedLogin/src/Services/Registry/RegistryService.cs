/*
 * Reads and writes the user's notification settings, stored as a JSON list in one string value
 * under an HKCU settings key. Reading returns an empty list when the key is missing. Writing
 * serializes the given collection and returns false only when an exception occurs.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXVEVO.UnifiedLogin.Utilities;
namespace IXVEVO.UnifiedLogin.Services.Registry
{
    public class RegistryService : IRegistryService
    {
        private const string _ogModernCCKeyPath = @"SOFTWARE\IXVEVO\OMEN Ally\Settings";
        /// <summary>
        /// Gets Notification Settings From Registry
        /// </summary>
        public List<NotificationSettings> GetNotificationSettingsFromRegistry()
        {

            var _notificaitonSettingsList = new List<NotificationSettings>();
            using (var modernCCKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_ogModernCCKeyPath))
            {
                if (modernCCKey != null)
                {
                    // Expects the value to hold a JSON array of NotificationSettings; the
                    // deserialized list replaces the empty default.
                    _notificaitonSettingsList = JsonConvert.DeserializeObject<List<NotificationSettings>>(modernCCKey.GetValue("UserNotificationSettings").ToString());
                }
            }

            return _notificaitonSettingsList;
        }
        /// <summary>
        /// Updates notificationsSettingsInRegistry
        /// </summary>
        public bool UpdateNotificationsSettingsInRegistry(ObservableCollection<NotificationSettings> notificationSettingsList)
        {
            try
            {
                // Opened for writing. A missing key skips the write, but the method still returns
                // true.
                using (var modernCCKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_ogModernCCKeyPath, true))
                {
                    if (modernCCKey != null)
                    {
                        var notificationSettings = JsonConvert.SerializeObject(notificationSettingsList);
                        modernCCKey.SetValue("UserNotificationSettings", notificationSettings);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Both the message and the stack trace are logged before false is returned.
                Log.Info("Failed to update notification settings in registry with exception " + e.Message + ", " + e.StackTrace);
                return false;
            }
        }
    }
}
