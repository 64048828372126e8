/*
 * Reads and writes per-user settings under one registry key in the current-user hive: a global
 * notification on/off flag and a JSON-serialized list of per-category notification settings.
 * Generic values go through SetValue and GetValue, and GetValue writes a supplied default back on
 * a miss, so later reads find it. The notification methods share two value names under that key.
 * The flag is read with Convert.ToBoolean, and the list is stored as a JSON string through
 * Newtonsoft.Json. The two update methods open the key for writing without creating it, and they
 * log any exception and return false.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.SharedSettings.Models;
using IXVEVO.Omen.SharedSettings.Utilities;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace IXVEVO.Omen.SharedSettings.Registry
{
    /// <summary>
    /// Wrapper class for registry usage around OMEN client
    /// </summary>
    internal class OmenRegistry : IOmenRegistry
    {
        /// <summary>
        /// Relative to HKEY_CURRENT_USER; every method in this class opens this one key path.
        /// </summary>
        private const string REGISTRY_PATH = @"Software\IXVEVO\OMEN Ally\Settings";
        private const string NOTIFICATION_SETTINGS_KEY = "NotificationEnabledSettings";
        private const string NOTIFICATION_SETTINGS_SUB_KEY = "UserNotificationSettings";

        /// <summary>
        /// CreateSubKey opens the key for writing and first creates any missing part of the path,
        /// so this write works on a fresh profile; the registry value kind is inferred from the
        /// object's runtime type.
        /// </summary>
        public void SetValue(string keyName, object value)
        {
            using (RegistryKey localKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REGISTRY_PATH))
                localKey.SetValue(keyName, value);
        }

        /// <summary>
        /// Returns the stored value, or on a miss (key or value absent) writes defaultValue through
        /// SetValue and returns it; with a null default a miss returns null and writes nothing.
        /// Example: GetValue("X", 5) on a fresh profile creates the key, stores 5 and returns 5.
        /// </summary>
        public object GetValue(string keyName, object defaultValue)
        {
            using (RegistryKey localKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGISTRY_PATH))
            {
                object setting = localKey?.GetValue(keyName);
                if (setting == null && defaultValue != null)
                {
                    SetValue(keyName, defaultValue);
                    setting = defaultValue;
                }

                return setting;
            }
        }

        public UserNotificationSettings GetNotificationSettingsFromRegistry()
        {
            // If the key does not exist, this object is returned as constructed, without the
            // assumed-enabled value set below.
            UserNotificationSettings userSettings = new UserNotificationSettings();
            using (RegistryKey localKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGISTRY_PATH))
            {
                if (localKey != null)
                {
                    object notificationEnabled = localKey.GetValue(NOTIFICATION_SETTINGS_KEY);// Notification settings enabled  (global)
                    object userSetting = localKey.GetValue(NOTIFICATION_SETTINGS_SUB_KEY); // Notification Sub settings 
                   
                    // Assume notification enabled
                    userSettings.NotificationEnabled = true;
                    
                    // A stored flag overrides the assumed true; for example a stored 0 becomes
                    // false and a stored "True" string becomes true.
                    if (notificationEnabled != null)
                    {
                        userSettings.NotificationEnabled = Convert.ToBoolean(notificationEnabled);
                    }

                    if (userSetting != null)
                    {
                        // The stored string must be a JSON array of settings; a stored JSON null
                        // yields a null list.
                        userSettings.NotificationSettings = JsonConvert.DeserializeObject<List<NotificationSettings>>(userSetting.ToString());
                    }
                }

            }
            return userSettings;
        }

        /// <summary>
        /// Update notification enable key at registry
        /// </summary>
        /// <param name="newValue"> notification enable value</param>
        /// <returns></returns>
        public bool UpdateNotificationEnabledSettingInRegistry(bool newValue)
        {
            try
            {
                // Opened writable but not created: if the key is absent nothing is written, yet
                // the method still returns true.
                using (RegistryKey rkBase = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGISTRY_PATH, true))
                {
                    if (rkBase != null)
                        rkBase.SetValue(NOTIFICATION_SETTINGS_KEY, newValue);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Info($"Failed to update notification enabled settings in registry with exception {ex.Message}, {ex.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// Update notification sub-settings
        /// </summary>
        /// <param name="notificationSettingsList">Notification Settings List with boolean flag selected</param>
        /// <returns></returns>
        public bool UpdateNotificationsSettingsInRegistry(List<NotificationSettings> notificationSettingsList)
        {
            try
            {
                using (RegistryKey rkBase = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGISTRY_PATH, true))
                {
                    if (rkBase != null)
                    {
                        // Stored as one JSON string value, the same shape
                        // GetNotificationSettingsFromRegistry deserializes.
                        string serializedNotifSettings = JsonConvert.SerializeObject(notificationSettingsList);
                        rkBase.SetValue(NOTIFICATION_SETTINGS_SUB_KEY, serializedNotifSettings);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Info($"Failed to update notification settings in registry with exception {ex.Message}, {ex.StackTrace}");
                return false;
            }
        }
    }
}
