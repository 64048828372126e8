/*
 * Decides whether a notification of a given category may be shown with a given alert style, using
 * per-category settings stored in a repository that is created lazily over the Windows registry
 * service. Some categories are looked up under a different category's settings first. A separate
 * gate reads a JSON blocklist from the settings provider and can stop a category outright. Static
 * helpers turn unified-login and shared-settings lists into OmenNotificationSettings, and toasts
 * can be removed from the Action Center by tag.
 */
#nullable disable
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using NotificationAlertType = IXVEVO.Omen.SharedSettings.Models.NotificationAlertType;
using NotificationCategory = IXVEVO.Omen.Features.Services.Notifications.Common.Utilities.NotificationCategory;
using NotificationSettings = IXVEVO.UnifiedLogin.Utilities.NotificationSettings;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities.Notification;
using IXVEVO.Omen.SharedSettings.Models;
using NotificationSettingsList = System.Collections.ObjectModel.ObservableCollection<IXVEVO.Omen.SharedSettings.Models.NotificationSettings>;
using NotificationSettingsModelList = System.Collections.ObjectModel.ObservableCollection<IXVEVO.Omen.Features.Services.Notifications.Common.Models.OmenNotificationSettings>;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utility
{
    public class NotificationSettingsUtility
    {
        private NotificationSettingsRepository _notificationSettingsRepository;

        /// <summary>
        /// Created with ??= on first access and reused for all later calls, so nothing touches the
        /// registry until settings are first needed.
        /// </summary>
        public NotificationSettingsRepository NotificationsSettingsRepository
        {
            get
            {
                _notificationSettingsRepository ??= new NotificationSettingsRepository(new WindowsRegistryService());
                return _notificationSettingsRepository;
            }
        }

        /// <summary>
        /// Truncates the whole table, so the settings of every category are removed, not one.
        /// </summary>
        public void DeleteNotificationsSettingsFromDB()
        {
            this.LogInfo("DeleteNotificationsSettingsFromDB(): delete user notification settings local db");

            NotificationsSettingsRepository.TruncateTable(NotificationsSettingsRepository.Table);
        }

        /// <summary>
        /// There are two paths. With shared settings toggled on, the global
        /// NotificationSettingsEnabled switch must also be true, and a stored setting passes if it
        /// is enabled and its style matches or is ALL. Without the toggle, only an exact style
        /// match passes. On both paths a missing setting counts as enabled only for "toast".
        /// Example: a stored style "ALL" with alertType "floating" is true on the shared path and
        /// false on the other.
        /// </summary>
        public bool IsNotificationSettingsEnabled(string category, string alertType)
        {
            var notificationSetting = GetNotificationSettings(category);

            if (FeatureToggle.Instance.ShouldEnableNotificationsInSharedSettings())
            {
                if (NotificationUtilities.NotificationSettingsEnabled())
                {
                    if ((notificationSetting != null) && notificationSetting.EnableNotification && ShouldEnabledType(notificationSetting, alertType))
                    {
                        this.LogInfo($"IsNotificationSettingsEnabled:SharedSettings: NotificationSettingsEnabled for category {category} and for AlertType {alertType}");
                        return true;
                    }
                    if (notificationSetting == null && string.Equals("toast", alertType, StringComparison.OrdinalIgnoreCase))
                    {
                        this.LogInfo($"IsNotificationSettingsEnabled:SharedSettings: NotificationSettingsEnabled for category {category} and for AlertType {alertType}");
                        return true;
                    }
                }
            }
            else
            {
                if ((notificationSetting != null) && notificationSetting.EnableNotification && string.Equals(notificationSetting.AlertStyle, alertType, StringComparison.OrdinalIgnoreCase))
                {
                    this.LogInfo($"IsNotificationSettingsEnabled: NotificationSettingsEnabled for category {category} and for AlertType {alertType}");
                    return true;
                }
                if (notificationSetting == null && string.Equals("toast", alertType, StringComparison.OrdinalIgnoreCase))
                {
                    this.LogInfo($"IsNotificationSettingsEnabled: NotificationSettingsEnabled for category {category} and for AlertType {alertType}");
                    return true;
                }
            }
            this.LogInfo($"IsNotificationSettingsEnabled: NotificationSettings not Enabled for category {category} and for AlertType {alertType}");
            return false;
        }

        /// <summary>
        /// Case-insensitive, so "all" or "Toast" in storage match the same as the upper-case names.
        /// </summary>
        private bool ShouldEnabledType(OmenNotificationSettings omenNotificationSettings, string alertType)
        {
            return string.Equals(omenNotificationSettings.AlertStyle, NotificationAlertType.ALL.ToString(), StringComparison.OrdinalIgnoreCase) || string.Equals(omenNotificationSettings.AlertStyle, alertType, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// GALLERY, REWARDS and the empty string read the ALERTS_AND_EVENTS settings, and WELCOME
        /// reads APP_UPDATES. A null category is not equal to "" and falls through to a direct
        /// lookup. It is virtual so the lookup can be overridden.
        /// </summary>
        internal virtual OmenNotificationSettings GetNotificationSettings(string category)
        {
            if (category == NotificationCategory.GALLERY.ToString() || category == NotificationCategory.REWARDS.ToString() || category == "")
            {
                return NotificationsSettingsRepository.GetNotificationSettings(NotificationCategory.ALERTS_AND_EVENTS.ToString());
            }
            else if (category == NotificationCategory.WELCOME.ToString())
            {
                return NotificationsSettingsRepository.GetNotificationSettings(NotificationCategory.APP_UPDATES.ToString());
            }
            else
            {
                return NotificationsSettingsRepository.GetNotificationSettings(category);
            }
        }

        /// <summary>
        /// Stops at the first notification whose category allows "floating" and whose ShownState is
        /// ENABLED. An empty list returns false. The settings check runs before the state check, so
        /// notifications before the match each cost a lookup and a log line.
        /// </summary>
        public bool CheckFloatingNotificationsEnabled(List<Models.Notification> notificationsList)
        {
            var anyEnabled = false;

            foreach (var notification in notificationsList)
            {
                if (IsNotificationSettingsEnabled(notification.Category, "floating") && notification.ShownState == (int)NotificationSF.ENABLED)
                {
                    this.LogInfo($"CheckFloatingNotificationsEnabled: NotificationSettingsEnabled for category {notification.Category}");
                    anyEnabled = true;
                    break;
                }
            }

            this.LogInfo($"{nameof(CheckFloatingNotificationsEnabled)}: CheckFloatingNotificationsEnabled {anyEnabled}");

            return anyEnabled;
        }

        /// <summary>
        /// Every converted entry gets AlertStyle "toast" whatever its source, so styles from the
        /// unified source are not carried over.
        /// </summary>
        public static List<OmenNotificationSettings> CreateNotificationSettingsFromUnifiedNotificationSettings(ObservableCollection<NotificationSettings> unifiedNotificationSettings)
        {
            var listOfSettings = new List<OmenNotificationSettings>();
            foreach (var entry in unifiedNotificationSettings)
            {
                var settings = new OmenNotificationSettings()
                {
                    Category = entry.Category,
                    EnableNotification = entry.EnableNotification,
                    AlertStyle = "toast"
                };
                listOfSettings.Add(settings);
            }
            return listOfSettings;
        }

        /// <summary>
        /// Unlike the unified conversion, this copies AlertStyle from each entry as it is, which
        /// keeps values such as ALL.
        /// </summary>
        public static List<OmenNotificationSettings> CreateNotificationSettingsFromSharedSettingsNotificationSettings(NotificationSettingsList sharedSettingsNotificationSettings)
        {
            var listOfSettings = new List<OmenNotificationSettings>();
            foreach (var entry in sharedSettingsNotificationSettings)
            {
                var settings = new OmenNotificationSettings()
                {
                    Category = entry.Category,
                    EnableNotification = entry.EnableNotification,
                    AlertStyle = entry.AlertStyle
                };
                listOfSettings.Add(settings);
            }
            return listOfSettings;
        }

        /// <summary>
        /// A missing or empty blocklist means nothing is blocked. Any exception, including a value
        /// that is not a valid JSON array, returns false, so the notification is not shown.
        /// </summary>
        public bool IsNotificationEligibleToShow(string notificationCategory)
        {
            try
            {
                string notificationList = ReadValueFromRegistry(OmenNotificationConstants.BLACK_LISTED_NOTIFICATIONS);
                if (!string.IsNullOrEmpty(notificationList))
                {
                    return VerifyCategoryEligible(notificationList, notificationCategory);
                }
                return true;
            }
            catch (Exception ex)
            {
                this.LogInfo($"Exception in IsNotificationEligibleToShow with error code: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Only TOAST and TOAST_AND_IN_APP notifications are removed, by their ToastTag. Other
        /// types are left alone.
        /// </summary>
        public void RemoveToastFromActionCenter(Models.Notification notification)
        {
            if (notification.NotificationType == NotificationConstants.TOAST || notification.NotificationType == NotificationConstants.TOAST_AND_IN_APP)
            {
                Core.Common.Utilities.Utility.RemoveToastNotificationFromActionCenter(notification.ToastTag);
            }
        }

        /// <summary>
        /// Blocks when any array element equals the block-all constant or equals the category
        /// exactly (case-sensitive). Example: a value of ["X"] with category "X" returns false, and
        /// with category "Y" returns true.
        /// </summary>
        private bool VerifyCategoryEligible(string registryValue, string notificationCategory)
        {
            JArray notificationBlacklist = JArray.Parse(registryValue);
            if (notificationBlacklist != null)
            {
                foreach (var values in notificationBlacklist)
                {
                    if (OmenNotificationConstants.BLOCK_ALL_NOTIFICATION_CATEGORIES == values.ToString()
                        || notificationCategory == values.ToString())
                    {
                        return false;
                    }
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// A key missing from the settings provider gives an empty string, which
        /// IsNotificationEligibleToShow treats as no blocklist. It is virtual so the source can be
        /// overridden.
        /// </summary>
        public virtual string ReadValueFromRegistry(string keyName)
        {
            if (!OmenCommandCenterSettingsProvider.TryGetValueFromSettings(keyName, out string rawValue))
            {
                return string.Empty;
            }

            return rawValue;
        }
    }
}
