/*
 * Holds the names and values the storage classes share. These are file names created in the
 * publisher folder, names used in log messages, keys of the stored fields, format versions, retry
 * and delay timings, and the defaults that CommonSettingsPublisherStorage falls back to. Stored
 * data is looked up by these key strings, so renaming one hides the values already saved under the
 * old name.
 */
using System;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.Storage
{
    public class Constants
    {
        /// <summary>
        /// BasePublisherStorage.Init joins the file name to the publisher folder path, and the
        /// watcher filters on the same name.
        /// </summary>
        public const string ACCOUNT_CONFIG_FILE = "account.json";
        public const string SESSION_CONFIG_FILE = "session.json";
        public const string SETTINGS_CONFIG_FILE = "commonsettings.json";
        public const string LOGIN_STATUS_CONFIG_FILE = "login.json";
        public const string USER_STATE_CONFIG_FILE = "userstate.json";
        public const string GAME_INFO_CONFIG_FILE = "gameinfo.json";
        public const string DEVICE_ID_INFO_CONFIG_FILE = "deviceIdInfo.json";
        public const string GAME_PLATFORM_INFO_CONFIG_FILE = "gamePlatformInfo.json";
        /// <summary>
        /// Folder name used both for the publisher cache folder and for the AppData fallback.
        /// </summary>
        public const string PUBLISHER_STORAGE = "UnifiedLogin";
        public const string DEBUG_STORAGE_AREA = "DebugArea";

        public const string ACCOUNTV2_CLASS = "AccountPublisherStorage";
        public const string SESSION_CLASS = "SessionPublisherStorage";
        public const string SETTINGS_CLASS = "SettingsPublisherStorage";
        public const string LOGIN_STATUS_CLASS = "LoginStatusPublisherStorage";
        public const string USER_STATE_CLASS = "UserStateStorage";
        public const string GAME_INFO_CLASS = "GameInfoStorage";
        public const string DEVICE_ID_CLASS = "DeviceIdPublisherStorage";
        public const string GAME_PLATFORM_CLASS = "GamePlatformPublisherStorage";

        public const string AVATAR_ID = "AvatarId";
        public const string AVATAR_NAME = "AvatarName";
        public const string FIRST_NAME = "FirstName";
        public const string LAST_NAME = "LastName";
        public const string GAMER_HANDLE = "GamerHandle";
        public const string GAMER_HANDLE_COUNT = "GamerHandleCount";
        public const string HORIZON_USER_ID = "HorizonUserId";
        public const string IDENTITY_PROVIDER = "IdentityProvider";
        public const string USER_ID = "UserId";
        public const string USER_NAME = "UserName";
        public const string COUNTRY_RESIDENCE = "CountryResidence";
        public const string SESSION_TOKEN = "SessionToken";
        public const string REFRESH_TOKEN = "RefreshToken";
        /// <summary>
        /// The settings keys also serve as the keys of the settings field list and as the cases of
        /// its switches.
        /// </summary>
        public const string SERVER_STACK = "ServerStack";
        public const string COUNTRY_CODE = "CountryCode";
        public const string WE_CHAT_STATUS = "WeChatStatus";
        public const string WELVAVEL_WE_CHAT_STATUS = "WELVAVELWeChatWebStatus";
        public const string WELVAVEL_WE_CHAT_WEBVIEW_STATUS = "WELVAVELWeChatWebView2Status";
        public const string ONECLOUD_MIGRATION_ENABLE_TOGGLE = "OneCloudMigrationEnableToggle";
        public const string FRIENDS_TOGGLE = "FriendsToggle";
        public const string GAME_INFORMATION_PRIVACY_TOGGLE = "GameInformationPrivacyToggle";
        public const string REWARDS_STATUS = "RewardsStatus";
        public const string NOTIFICATION_SETTINGS = "NotificationSettings";
        public const string IS_OFFENSIVE_GAMER_HANDLE = "IsOffensiveGamerHandle";
        public const string IS_GAME_ACTIVITY_PRIVACY_ON = "IsGameActivityPrivacyOn";
        public const string OGH_VERSION_TOGGLE = "OGHVersionToggle";
        public const string VS_APP_CENTER_LOGGING_TOGGLE = "VSAppCenterLoggingToggle";
        public const string UPDATE_DONE = "UpdateDone";

        public const string CLIENT_ID = "ClientID";
        public const string DEVICE_ID = "DeviceID";
        public const string DEVICE_TYPE = "DeviceType";
        public const string DEVICE_NAME = "DeviceName";
        public const string THING_NAME = "ThingName";
        public const string REGISTERED_OUTSIDE_OGH = "RegisteredOutsideOGH";
        public const string REGISTER_TYPE = "RegisteredType";

        public const string BLOCKED_NOTIFICATION_CATEGORY_LIST = "BlockedNotificationCategoryList";

        public const string LOGGED_IN = "LoggedIn";
        public const string READ_LOGIN_STATUS_FROM_APP_SERVICE = "ReadLoginStatusFromAppService";

        public const string USER_STATE = "State";
        public const string SESSION = "Session";
        public const string GAME = "Game";
        /// <summary>
        /// Key for the writer's descriptor, stored unencrypted so the watcher can recognise this
        /// app's own writes.
        /// </summary>
        public const string ORIGINATOR = "Originator";
        public const string STATE = "State";
        public const string OGH = "OGH";
        public const string OASIS = "OASIS";
        public const string LIGHTSTUDIO = "LIGHTSTUDIO";
        /// <summary>
        /// Timestamp and version are stamped on each settings write.
        /// </summary>
        public const string TIMESTAMP = "Timestamp";
        public const string VERSION = "Version";

        public const string ACCOUNT_INFO_VERSION = "2.0";
        public const string SESSION_VERSION = "1.0";
        public const string SETTINGS_VERSION = "1.0";
        public const string LOGIN_VERSION = "2.0";
        public const string CONSTANTS_VERSION = "1.0";
        public const string USER_STATE_VERSION = "2.0";

        /// <summary>
        /// Milliseconds OnChanged blocks before checking who wrote the file.
        /// </summary>
        public const int TASK_CALLBACK_DELAY = 300;
        /// <summary>
        /// Milliseconds between read or write attempts.
        /// </summary>
        public const int RETRY_DELAY = 200;
        /// <summary>
        /// Counts total attempts, not retries: 4 means at most three waits, 600 ms in delays,
        /// before the error is rethrown.
        /// </summary>
        public const int RETRY_READ_WRITE = 4;

        /// <summary>
        /// Default stack in prod; when Store.IsProd is false, the settings reader uses Staging
        /// instead.
        /// </summary>
        public const ServerStack DEFAULT_SERVER_STACK = ServerStack.Production;
        /// <summary>
        /// Used when the stored country code is empty or missing.
        /// </summary>
        public const string DEFAULT_COUNTRY_CODE = "us";
        public const bool DEFAULT_FRIENDS_TOGGLE = false;
        public const bool DEFAULT_REWARDS = false;
        public const bool DEFAULT_WECHAT_STATUS = false;
        public const bool DEFAULT_NOTIFICATION_SETTINGS = false;
        public const bool DEFAULT_IS_OFFENSIVE_GAMER_HANDLE = false;
        public const bool DEFAULT_GAME_INFORMATION_PRIVACY_TOGGLE = false;
        public const bool DEFAULT_OGH_VERSION_TOGGLE = false;

        public const string DEFAULT_BLOCKED_CATEGORY_LIST = "";
        public const bool DEFAULT_REGISTERED_OUTSIDE_OGH = false;
        public const bool DEFAULT_IS_GAME_ACTIVITY_PRIVACY_ON = false;
        public const bool DEFAULT_VS_APP_CENTER_LOGGING_TOGGLE = false;
        public const bool DEFAULT_WELVAVEL_WE_CHAT_STATUS = false;
        public const bool DEFAULT_WELVAVEL_WE_CHAT_WEBVIEW_STATUS = false;
        /// <summary>
        /// Also the default for the UpdateDone key in the settings field list.
        /// </summary>
        public const bool DEFAULT_ONECLOUD_MIGRATION_ENABLE = false;
    }
}
