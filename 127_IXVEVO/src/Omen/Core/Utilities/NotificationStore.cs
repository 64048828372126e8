/*
 * Static store for the notification feature. It builds cloud endpoint URLs from the shared common
 * store's BaseUrl and keeps notification state as strings in application settings through
 * ReadValueFromRegistry and WriteStringValueToRegistry. Each getter re-reads settings on every
 * access and parses the string; the static fields only mirror the last read or write.
 * FillJsonPropperties gathers locale, login times, hardware model, SKU and app version into a
 * NotificationRequestJson.
 */
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.Notification;
using IXVEVO.Omen.Core.Utilities.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Security.Cryptography;

namespace IXVEVO.Omen.Core.Utilities
{
    public static class NotificationStore
    {

        /// <summary>
        /// Settings key names shared with the settings provider; changing them orphans values that
        /// are already stored.
        /// </summary>
        public const string USER_NOTIFICATION_LAST_SEEN_KEY = "UserNotificationLastSeenKey";
        public const string NOTIFICATION_ANONYMOUS_CID_KEY = "NotificationAnonymousCidKey";
        /// <summary>
        /// These initial values never show through the getters. TryParse writes 0 or false on
        /// failure, so a missing key yields 0 rather than -1, and false rather than true for the
        /// fullscreen flag.
        /// </summary>
        private static int _notificationTableSchemaVersion = -1;
        private static int _notificationsTemplateTableSchemaVersion = -1;
        private static bool _notificationMSCustomEventsEnabled = false;
        private static bool _mainwindowActivatedFromToast = false;

        private static string _userNotificationLastSeenKey;
        private static string _notificationAnonymousCid;
        private static bool _notificationBlockInFullscreenEnabled = true;

        /// <summary>
        /// One shared instance backs every URL builder and the last-seen timestamps. BaseUrl is
        /// read again on each call, so URLs follow its current value.
        /// </summary>
        private static OCCCommonStore _occCommonStore = new OCCCommonStore();


        /// <summary>
        /// A new object is built on every read; Version becomes 3 or 2 depending on the in-app
        /// notification toggle.
        /// </summary>
        public static OCCCloudUrl ToastNotificationsUrl
        {
            get
            {
                var url = new OCCCloudUrl()
                {
                    URL = GetToastNotificationsUrl(),
                    Version = GetToastNotificationsApiVersion()
                };

                return url;
            }
        }

        public static OCCCloudUrl NotificationTemplateUrl
        {
            get
            {
                var url = new OCCCloudUrl()
                {
                    URL = GetNotificationTemplateUrl()
                };

                return url;
            }
        }

        /// <summary>
        /// Existence, not content, picks the branch. A key stored as "" (the setter's value for
        /// null) still adds an empty lastEvaluatedKey parameter.
        /// </summary>
        public static OCCCloudUrl UserNotificationsUrl()
        {
            var _isLastEvaluatedKeyExist = OmenCommandCenterSettingsProvider.TryCheckKeyExistInSettings(NotificationStore.USER_NOTIFICATION_LAST_SEEN_KEY);
            if (_isLastEvaluatedKeyExist)
            {
                var url = new OCCCloudUrl()
                {
                    URL = GetUserNotificationUrl(_isLastEvaluatedKeyExist, NotificationStore.UserNotificationLastSeenKey)
                };
                return url;
            }
            else
            {
                var url = new OCCCloudUrl()
                {
                    URL = GetUserNotificationUrl(_isLastEvaluatedKeyExist)
                };
                return url;
            };
        }

        /// <summary>
        /// The setter stores "" for null in settings, while the backing field keeps null until the
        /// next read replaces it with "".
        /// </summary>
        public static string UserNotificationLastSeenKey
        {
            get
            {
                _userNotificationLastSeenKey = ReadValueFromRegistry(USER_NOTIFICATION_LAST_SEEN_KEY);
                return _userNotificationLastSeenKey;
            }

            set
            {
                WriteStringValueToRegistry(USER_NOTIFICATION_LAST_SEEN_KEY, value ?? "");
                _userNotificationLastSeenKey = value;
            }
        }
        public static string AnonymousCid
        {
            get
            {
                _notificationAnonymousCid = ReadValueFromRegistry(NOTIFICATION_ANONYMOUS_CID_KEY);
                return _notificationAnonymousCid;
            }

            set
            {
                WriteStringValueToRegistry(NOTIFICATION_ANONYMOUS_CID_KEY, value ?? "");
                _notificationAnonymousCid = value;
            }
        }

        private static string GetNotificationTemplateUrl()
        {
            // Uses CurrentCulture rather than the UI culture, unencoded; en-US gives locale=en-US.
            var languageCode = System.Globalization.CultureInfo.CurrentCulture.Name;

            return $"{_occCommonStore.BaseUrl}/api/content/notifications/templates?locale={languageCode}";
        }

        /// <summary>
        /// Delete and update resolve to the same endpoint path.
        /// </summary>
        public static OCCCloudUrl DeleteUserNotificationsUrl
        {
            get
            {
                var url = new OCCCloudUrl()
                {
                    URL = DeleteUserNotificationUrl()
                };

                return url;
            }
        }

        public static OCCCloudUrl UpdateUserNotificationsUrl
        {
            get
            {
                var url = new OCCCloudUrl()
                {
                    URL = UpdateUserNotificationUrl()
                };

                return url;
            }
        }

        public static OCCCloudUrl NotificationSettingsUrl
        {
            get
            {
                var url = new OCCCloudUrl()
                {
                    URL = GetNotificationSettingUrl()
                };

                return url;
            }
        }

        /// <summary>
        /// The page size is fixed at 100. Example: a last key of ab=c gives
        /// ?count=100&amp;lastEvaluatedKey=ab%3dc, because HttpUtility encodes '=' in lowercase
        /// hex.
        /// </summary>
        private static string GetUserNotificationUrl(bool isLastEvaluatedKeyExist, string lastEvaluatedKey = "")
        {
            int numberOfEntriesToShow = 100;
            string cloudApiUrl;
            if (isLastEvaluatedKeyExist)
            { 
                cloudApiUrl = _occCommonStore.BaseUrl + "/api/auth-user-content/notifications" + "?count=" + numberOfEntriesToShow.ToString() + "&lastEvaluatedKey=" + System.Web.HttpUtility.UrlEncode(lastEvaluatedKey);
            }
            else
            {
                cloudApiUrl = _occCommonStore.BaseUrl + "/api/auth-user-content/notifications" + "?count=" + numberOfEntriesToShow.ToString();
            }
            
            return cloudApiUrl;
        }

        private static string DeleteUserNotificationUrl()
        {
            var cloudApiUrl = _occCommonStore.BaseUrl + "/api/auth-user-content/notifications";
            return cloudApiUrl;
        }
        private static string UpdateUserNotificationUrl()
        {
            var cloudApiUrl = _occCommonStore.BaseUrl + "/api/auth-user-content/notifications";
            return cloudApiUrl;
        }

        private static string GetNotificationSettingUrl()
        {

            var cloudApiUrl = _occCommonStore.BaseUrl + "/gamestream/api/social/notificationsettings";
            return cloudApiUrl;
        }

        public static string ProductNumber { get; set; }

        #region body-peoperties  

        public static bool IsBackgroundCall { get; set; }

        public static string DeviceType { get; set; }

        /// <summary>
        /// Uses the creation time of the Desktop folder, as Unix seconds, to stand for the first
        /// login; any failure is logged and gives 0.
        /// </summary>
        public static long WindowsFirstLoginDateTime
        {
            get
            {
                try
                {
                    OMENTrace.Log.Info("WindowsFirstLoginDateTime: Desktop folder path - " + Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
                    return new DateTimeOffset(Directory.GetCreationTimeUtc(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory))).ToUnixTimeSeconds();
                }
                catch (Exception exception)
                {
                    OMENTrace.Log.Error("OCCCommonStore: GetWindowsFirstLoginDateTime [" + exception.Message + "]");
                }

                return 0;
            }
        }

        public static int NotificationTableSchemaVersion
        {
            get
            {
                // A missing or non-numeric value yields 0, and that 0 also replaces the cached
                // field.
                _ = int.TryParse(ReadValueFromRegistry("NotificationTableSchemaVersion"), out _notificationTableSchemaVersion);
                return _notificationTableSchemaVersion;
            }

            set
            {
                WriteStringValueToRegistry("NotificationTableSchemaVersion", string.Format("{0}", value));
                _notificationTableSchemaVersion = value;
            }
        }

        public static int NotificationsTemplateTableSchemaVersion
        {
            get
            {
                _ = int.TryParse(ReadValueFromRegistry("NotificationsTemplateTableSchemaVersion"), out _notificationsTemplateTableSchemaVersion);
                return _notificationsTemplateTableSchemaVersion;
            }

            set
            {
                WriteStringValueToRegistry("NotificationsTemplateTableSchemaVersion", string.Format("{0}", value));
                _notificationsTemplateTableSchemaVersion = value;
            }
        }

        public static bool NotificationMSCustomEventsEnabled
        {
            get
            {
                _ = bool.TryParse(ReadValueFromRegistry("NotificationMSCustomEventsEnabled"), out _notificationMSCustomEventsEnabled);
                return _notificationMSCustomEventsEnabled;
            }

            set
            {
                WriteStringValueToRegistry("NotificationMSCustomEventsEnabled", string.Format("{0}", value));
                _notificationMSCustomEventsEnabled = value;
            }
        }

        public static bool NotificationBlockInFullscreenModeEnabled
        {
            get
            {
                _ = bool.TryParse(ReadValueFromRegistry("NotificationBlockInFullscreenMode"), out _notificationBlockInFullscreenEnabled);
                return _notificationBlockInFullscreenEnabled;
            }

            set
            {
                WriteStringValueToRegistry("NotificationBlockInFullscreenMode", string.Format("{0}", value));
                _notificationBlockInFullscreenEnabled = value;
            }
        }

        /// <summary>
        /// The missing-key fallback is "", which JObject.Parse rejects, so this getter throws
        /// unless valid JSON was stored.
        /// </summary>
        public static JObject GetConfigEventFromRegistry
        {
            get
            {
                var obj = JObject.Parse(ReadValueFromRegistry("GetConfigEvent"));
                return obj;
            }
        }

        public static bool MainWindowActivatedFromToast
        {
            get
            {
                _ = bool.TryParse(ReadValueFromRegistry("MainWindowActivatedFromToast"), out _mainwindowActivatedFromToast);
                return _mainwindowActivatedFromToast;
            }

            set
            {
                WriteStringValueToRegistry("MainWindowActivatedFromToast", string.Format("{0}", value));
                _mainwindowActivatedFromToast = value;
            }
        }

        /// <summary>
        /// Has no backing field; a missing or invalid value reads as 0.
        /// </summary>
        public static long WelcomeShownTimestamp
        {
            get
            {
                _ = long.TryParse(ReadValueFromRegistry("NotificationWelcomeTimeStamp"), out var prevTimeStamp);
                return prevTimeStamp;
            }
            set => WriteStringValueToRegistry("NotificationWelcomeTimeStamp", string.Format("{0}", value));
        }

        public static long NotificationToastLastShownTimeStamp
        {
            get
            {
                _ = long.TryParse(ReadValueFromRegistry("NotificationToastLastShownTimeStamp"), out var lastToastShownTimeStamp);
                return lastToastShownTimeStamp;
            }
            set => WriteStringValueToRegistry("NotificationToastLastShownTimeStamp", string.Format("{0}", value));
        }

        /// <summary>
        /// The name says registry, but both helpers go through the settings provider. A failed
        /// write is not reported.
        /// </summary>
        public static void WriteStringValueToRegistry(string keyName, string value)
        {
            OmenCommandCenterSettingsProvider.TrySetValueToSettings<string>(keyName, value); 
        }

        /// <summary>
        /// Returns "" when the key is absent, which is what lets the parsing getters fall back to
        /// defaults.
        /// </summary>
        public static string ReadValueFromRegistry(string keyName)
        {
            if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings<string>(keyName, out string result))
            {
                return result;
            }
            return string.Empty;
        }

        public static void TryDeleteKeyFromSettings(string keyName)
        {
            OmenCommandCenterSettingsProvider.TryDeleteKeyFromSettings(keyName);
        }
        /// <summary>
        /// Any failure, including a null LastLogon reached through .Value, is logged and gives 0.
        /// </summary>
        private static long WindowsLastLoginToMachine
        {
            get
            {
                try
                {
                    return new DateTimeOffset(System.DirectoryServices.AccountManagement.UserPrincipal.Current.LastLogon.Value).ToUnixTimeSeconds();
                }
                catch (Exception exception)
                {
                    OMENTrace.Log.Error("OCCCommonStore: WindowsLastLoginToMachine [" + exception.Message + "]");
                }

                return 0;
            }
        }

        /// <summary>
        /// These three read the machine's hardware configuration key and give "" when the value is
        /// absent.
        /// </summary>
        private static string SystemManufacturer
        {
            get
            {
                if (OmenCommandCenterSettingsProvider.TryGetValueFromHKLM<string>(@"SYSTEM\HardwareConfig\Current", "SystemManufacturer", out string value))
                {
                    return value;
                }

                return string.Empty;
            }
        }

        private static string SystemModelName
        {
            get
            {
                if (OmenCommandCenterSettingsProvider.TryGetValueFromHKLM<string>(@"SYSTEM\HardwareConfig\Current", "SystemProductName", out string value))
                {
                    return value;
                }

                return string.Empty;
            }
        }

        private static string SystemSKU
        {
            get
            {
                if (OmenCommandCenterSettingsProvider.TryGetValueFromHKLM<string>(@"SYSTEM\HardwareConfig\Current", "SystemSKU", out string value))
                {
                    return value;
                }

                return string.Empty;
            }
        }

        private static string GetToastNotificationsUrl()
        {
            var cloudApiUrl = _occCommonStore.BaseUrl + "/api/content/notifications/query";

            return cloudApiUrl;
        }
        private static string GetToastNotificationsApiVersion()
        {
            if (FeatureToggle.Instance.ShouldEnableInAppNotification())
            {
                return "3";
            }
            else
            {
                return "2";
            }
        }

        /// <summary>
        /// Language is the current thread culture in upper case, so en-US becomes EN-US.
        /// LastQueryTs takes the toast timestamp for background calls and the in-app one otherwise.
        /// ClientAppVersion here reads ResourceAssembly directly, without the Application.Current
        /// check that the property below makes.
        /// </summary>
        public static void FillJsonPropperties(NotificationRequestJson omenNotificationJSON)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;

            omenNotificationJSON.Country = FeatureToggle.Instance.GetCountryCodeSync();
            omenNotificationJSON.Language = culture.Name.ToUpper();
            omenNotificationJSON.LastLoginTs = WindowsLastLoginToMachine.ToString();
            omenNotificationJSON.FirstLoginTs = WindowsFirstLoginDateTime.ToString();

            omenNotificationJSON.SystemSKU = SystemSKU;

            if (omenNotificationJSON.IsBackgroundAppCall)
            {
                omenNotificationJSON.LastQueryTs = _occCommonStore.LastToastNotificationSeenTimestamp.ToString();
            }
            else
            {
                omenNotificationJSON.LastQueryTs = _occCommonStore.LastNotificationSeenTimestamp.ToString();
            }

            omenNotificationJSON.SystemModelName = SystemModelName;

            omenNotificationJSON.ClientAppVersion = System.Windows.Application.ResourceAssembly.GetName().Version.ToString();

            omenNotificationJSON.DeviceOs = "windows";
        }

        /// <summary>
        /// Returns "" when no WPF Application exists, such as outside the UI process.
        /// </summary>
        public static string ClientAppVersion
        {
            get
            {
                if (System.Windows.Application.Current != null)
                {
                    return System.Windows.Application.ResourceAssembly.GetName().Version.ToString();
                }

                return string.Empty;
            }
        }

        #endregion
    }
}
