/*
 * Decides whether notifications may be shown. Per-category settings in a local repository choose
 * between toast and floating alert styles. A registry value holding a JSON array of blocked
 * categories can suppress categories outright. The repository is created on first use and shared
 * by the instance's later calls. A static method converts NotificationSettings items into
 * OmenNotificationSettings using the same alert-style strings the checks compare against. Other
 * members wipe the stored settings or remove a toast from the action center by its tag.
 */
namespace NotificationCommonLib.Utility
{
    using System;
    using Newtonsoft.Json.Linq;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Core.Common.Utilities;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using Models;
    using Repository;
    using IXVEVO.Omen.Core.Common.Extensions;
    using static IXVEVO.Omen.Core.Common.Utilities.Utility;
    using Enums;
    using IXVEVO.Omen.Core.Utilities.Notification;
    using IXVEVO.UnifiedLogin.Utilities;
    using NotificationAlertType = NotificationCommonLib.Enums.NotificationAlertType;

    public class NotificationSettingsUtility
    {
        private NotificationSettingsRepository _notificationSettingsRepository;

        public NotificationSettingsRepository NotificationsSettingsRepository
        {
            // Created on first read with argument false, then reused.
            get => _notificationSettingsRepository ??= new NotificationSettingsRepository(false);
        }

        public void DeleteNotificationsSettingsFromDB()
        {
            this.LogInfo("DeleteNotificationsSettingsFromDB(): delete user notification settings local db");
            // After truncation no category has a stored setting, so IsNotificationSettingsEnabled
            // falls back to its toast default.
            NotificationsSettingsRepository.TruncateTable(NotificationsSettingsRepository.Table);
        }

        public bool IsNotificationSettingsEnabled(string category, string alertType)
        {
            var notificationSettings = GetNotificationSettings(category);

            // AlertStyle is compared ignoring case, so a stored "Toast" matches "toast".
            if (notificationSettings != null && notificationSettings.EnableNotification && string.Equals(notificationSettings.AlertStyle, alertType, StringComparison.OrdinalIgnoreCase))
            {
                this.LogInfo("IsNotificationSettingsEnabled: NotificationSettingsEnabled for category " + category + " and for AlertType " + alertType);
                return true;
            }

            // With no stored setting, toast is the default: alertType "toast" gives true and
            // "floating" gives false. A stored but disabled setting gives false for both.
            if ((notificationSettings == null) && string.Equals(NotificationAlertType.toast.ToString(), alertType, StringComparison.OrdinalIgnoreCase))
            {
                this.LogInfo("IsNotificationSettingsEnabled: NotificationSettingsEnabled for category " + category + " and for AlertType " + alertType);
                return true;
            }

            this.LogInfo("IsNotificationSettingsEnabled: NotificationSettings not Enabled for category " + category + " and for AlertType " + alertType);
            return false;
        }

        /// <summary>
        /// Virtual, so a subclass can supply settings in place of the repository lookup.
        /// </summary>
        internal virtual OmenNotificationSettings GetNotificationSettings(string category)
        {
            return NotificationsSettingsRepository.GetNotificationSettings(category);
        }

        public bool CheckFloatingNotificationsEnabled(List<Notification> notificationsList)
        {
            bool isNotificationsNeedToShow = false;
            // Stops at the first notification that is floating-enabled and still Unseen. An empty
            // list gives false.
            foreach (var notification in notificationsList)
            {
                if (this.IsNotificationSettingsEnabled(notification.Category, NotificationAlertType.floating.ToString()) && notification.ShownState == (int)NotificationCommonLib.Utilities.NotificationSeenState.Unseen)
                {
                    this.LogInfo("CheckFloatingNotificationsEnabled: NotificationSettingsEnabled for category " + notification.Category);
                    isNotificationsNeedToShow = true;
                    break;
                }
            }

            this.LogInfo($"{nameof(CheckFloatingNotificationsEnabled)}: CheckFloatingNotificationsEnabled {isNotificationsNeedToShow}");
            return isNotificationsNeedToShow;
        }

        public static List<OmenNotificationSettings> CreateNotificationSettingsFromUnifiedNotificationSettings(ObservableCollection<NotificationSettings> unifiedNotificationSettings)
        {
            var settings = new List<OmenNotificationSettings>();
            foreach (var notificationSetting in unifiedNotificationSettings)
            {
                var omenNotificationSettings = new OmenNotificationSettings
                {
                    Category = notificationSetting.Category,
                    EnableNotification = notificationSetting.EnableNotification,
                    AlertStyle = notificationSetting.IsToastNotificationSelected ? NotificationAlertType.toast.ToString() : NotificationAlertType.floating.ToString()
                };
                settings.Add(omenNotificationSettings);
            }
            return settings;
        }

        public bool IsNotificationEligibleToShow(string notificationCategory)
        {
            try
            {
                string registryValue = this.ReadValueFromRegistry(OmenNotificationConstants.BLACK_LISTED_NOTIFICATIONS);
                // An empty value means every category is eligible; ReadValueFromRegistry also
                // returns empty for a missing key.
                return !string.IsNullOrEmpty(registryValue) ? VerifyCategoryEligible(registryValue, notificationCategory) : true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a registry value that is not a JSON array, makes the
                // category ineligible.
                this.LogInfo("Exception in IsNotificationEligibleToShow with error code: " + ex.Message);
                return false;
            }
        }

        public void RemoveToastFromActionCenter(Notification notification)
        {
            // The type match is exact and case-sensitive, so IN_APP-only notifications are left
            // alone.
            if (notification.NotificationType == "TOAST" || notification.NotificationType == "TOAST_AND_IN_APP")
            {
                Utility.RemoveToastNotificationFromActionCenter(notification.ToastTag);
            }
        }

        private bool VerifyCategoryEligible(string registryValue, string notificationCategory)
        {
            JArray array = JArray.Parse(registryValue);
            if (array != null)
            {
                // Iterate over the array of blacklisted notification categories
                foreach (var categoryToken in array)
                {
                    // Uses ordinal string equality. The block-all entry rejects every category,
                    // while ["GALLERY"] rejects only "GALLERY".
                    if (OmenNotificationConstants.BLOCK_ALL_NOTIFICATION_CATEGORIES == categoryToken.ToString() || notificationCategory == categoryToken.ToString())
                    {
                        return false;
                    }
                }
                return true;
            };
            return true;

        }

        public virtual string ReadValueFromRegistry(string keyName)
        {
            // A missing key yields an empty string rather than null.
            if (!OmenCommandCenterRegistry.TryGetValueFromSettings<string>(keyName, out string registryValue))
            {
                return string.Empty;
            }
            return registryValue;
        }

    }
}
