/*
 * Keeps the client's settings and signed-in account state in one place, reading and writing most
 * simple values as named registry entries through OmenCommandCenterSettingsProvider and a few
 * through a settings object that may be null. Account fields such as device id, tokens, user id,
 * names, gamer handle and avatar are fetched on demand from AppSettingsHelper and kept in static
 * fields, so every instance in the process shares them. Most of these cached fields hold the
 * output of EncryptValue, not plain text, and a per-field string flag decides whether a get
 * fetches again. It also builds the cloud endpoint URLs from BaseUrl and a few fixed hosts, and
 * creates local data folders on first access. CleanForLogout and MoveLoginInfoToReg both run under
 * the shared static lock, and so does SaveAndReload, which they call.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Utilities.Enums;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.Properties;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.UnifiedLogin.Extensions;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.IO.Abstractions;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel;

namespace IXVEVO.Omen.Core.Utilities
{
    public partial class OCCCommonStore : IOCCCommonStore, IMicrosoftStoreCustomEvent
    {
        #region Fields

        /// <summary>
        /// Settings object passed to the constructor; it may be null, so members read it with ?. or
        /// inside GetValue/SetValue, which turn a null access into a default value or a no-op.
        /// </summary>
        private readonly Properties.Settings _setting;

        /// <summary>
        /// Raised only by MoveLoginInfoToReg in this code, with the method name as the message.
        /// </summary>
        public event EventHandler<string> LogInfo;

        /// <summary>
        /// Static, so one lock is shared by all instances; it guards Save/Reload, logout cleanup
        /// and the settings-to-registry move. C# locks are re-entrant, so MoveLoginInfoToReg can
        /// call SaveAndReload while already holding it.
        /// </summary>
        protected static object _lock = new object();

        private static bool _isGameStoreModuleLoaded = false;

        /// <summary>
        /// These three flags live only in static memory; their setters call SaveAndReload, but the
        /// values themselves are not written to the settings object or the registry, so they start
        /// as false in each new process.
        /// </summary>
        private static bool _isFirstTimeUser = false;
        private static bool _isSignUp = false;
        private static bool _isInitialSignOut = false;

        /// <summary>
        /// Cached account values shared across instances; most hold the encrypted form produced by
        /// EncryptValue, while the device id and horizon user id are stored as received.
        /// </summary>
        private static string _firstNameField = null;
        private static string _lastNameField = null;
        private static string _identityProviderField = null;
        private static string _gamerHandleField = null;
        private static string _avatarIdField = null;
        private static string _avatarNameField = null;
        private static string _userIdField = null;
        private static string _horizonUserIdField = null;
        private static string _emailField = null;
        private static string _sessionTokenField = null;
        private static string _refreshTokenField = null;
        private static string _deviceIDField = null;
        /// <summary>
        /// Caching flags: null means the value was never fetched, CACHING_ON keeps the cached
        /// value, and CACHING_OFF makes each get fetch again; any other string behaves like on,
        /// because getters only refetch on null or CACHING_OFF.
        /// </summary>
        private static string _isTokenCachingEnabled = null;
        private static string _isRefreshTokenCachingEnabled = null;

        private static string _isDeviceIDCachingEnabled = null;
        private static string _isFirstNameCachingEnabled = null;
        private static string _isLastNameCachingEnabled = null;
        private static string _isIdentityProviderCachingEnabled = null;

        private static string _isUserIdCachingEnabled = null;
        private static string _isUserNameCachingEnabled = null;

        private static string _isAvatarIdCachingEnabled = null;
        private static string _isAvatarNameCachingEnabled = null;
        private static string _isGamerHandleCachingEnabled = null;

        private static readonly TaskCompletionSource<bool> _taskCompSrc = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        private static readonly string _avatarBaseFilePath = Constants.AVATARBASEFILEPATH;
        private static readonly string _imageBaseFilePath = Constants.IMAGEBASEFILEPATH;

        /// <summary>
        /// Replaced by a new instance in several members before use; EncryptValue creates one only
        /// when it is still null.
        /// </summary>
        private CryptUtil _cryptUtil;

        #endregion

        #region Constructors

        /// <summary>
        /// All constructors chain to the internal one, the public one supplying default settings
        /// and a registry-backed provider.
        /// </summary>
        public OCCCommonStore() : this(Properties.Settings.Default, new OmenCommandCenterSettingsProvider(new WindowsRegistryService())) { }

        protected OCCCommonStore(IOmenCommandCenterSettingsProvider registry) : this(Properties.Settings.Default, registry) { }

        internal OCCCommonStore(Properties.Settings settings, IOmenCommandCenterSettingsProvider registry)
        {
            // The provider is assigned before the settings, so registry-backed members work even
            // when the settings assignment path logs an error and leaves _setting null.
            OmenCommandCenterSettingsProvider = registry;
            try
            {
                _setting = settings;
            }
            catch (Exception ex)
            {
                _setting = null;
                CoreUtilitiesLogger.LogError(string.Format("Exception in common store settings: {0}", ex));
            }
        }

        /// <summary>
        /// Every registry-backed property goes through this provider; if it was passed as null,
        /// those members throw on access.
        /// </summary>
        protected IOmenCommandCenterSettingsProvider OmenCommandCenterSettingsProvider { get; }

        #endregion

        #region Constants

        /// <summary>
        /// Registry value names handed to the provider; changing one moves where a value is stored,
        /// so values written under the old name would no longer be read.
        /// </summary>
        internal const string ACCESSS_TOKEN_REG_KEY = "Token";
        internal const string USER_ID_REG_KEY = "UserID";
        internal const string DEVICE_ID_REG_KEY = "DeviceID";
        internal const string DEVICE_NAME_REG_KEY = "DeviceName";
        internal const string THING_NAME_REG_KEY = "ThingName";
        internal const string USER_NAME_REG_KEY = "UserName";
        internal const string GAMES_TABLE_SCHEMA_VERSION = "GamesTableSchemaVersion";
        internal const string MY_GAMES_SORT_REG_KEY = "MyGamesSort";
        internal const string MY_GAMES_SORT_ORDER_REG_KEY = "MyGamesSortOrder";
        internal const string PROFILES_TABLE_SCHEMA_VERSION = "ProfilesSchemaVersion";
        internal const string METADATA_ASSET_BASE_URL = "MetadataAssetBaseUrl";
        internal const string METADATA_BASE_URL_REG_KEY = "MetadataBaseUrl";
        internal const string FIRST_NAME_REG_KEY = "FirstName";
        internal const string ALIAS_NAME_REG_KEY = "AliasName";
        internal const string IDENTITY_PROVIDER_REG_KEY = "IdentityProvider";
        internal const string GAMER_HANDLE_REG_KEY = "GamerHandle";
        internal const string AVATAR_ID_REG_KEY = "AvatarId";
        internal const string AVATAR_NAME_REG_KEY = "AvatarName";
        internal const string WINDOWS_STORE_URL_REG_KEY = "WindowsStoreUrl";
        internal const string ANDROID_STORE_URL_REG_KEY = "AndroidStoreUrl";
        internal const string IOS_APP_STORE_URL_REG_KEY = "AppStoreUrl";
        internal const string HOST_URL_REG_KEY = "HostUrl";
        internal const string CURRENT_STACK_REG_KEY = "CurrentStack";
        internal const string LOGIN_HOST_URL_REG_KEY = "LoginHostUrl";
        internal const string BASE_URL_REG_KEY = "BaseUrl";
        internal const string SKIP_COUNTRY_CODE_CHECK_REG_KEY = "SkipCountryCodeCheck";
        internal const string LAST_NOTIFICATION_SEEN_TIMESTAMP_REG_KEY = "LastNotificationSeenTimestamp";
        internal const string LAST_TOAST_NOTIFICATION_SEEN_TIMESTAMP_REG_KEY = "LastToastNotificationSeenTimestamp";
        internal const string LAST_HOME_CONTENT_TIMESTAMP_REG_KEY = "LastHomeContentTimestamp";
        internal const string REGISTER_TYPE_REG_KEY = "RegisterType";
        internal const string LAUNCHER_TIP_DISMISSED_REG_KEY = "LauncherTipDismissed";
        internal const string IS_PRIME_REG_KEY = "IsPrime";
        internal const string HAS_UNSEEN_NOTIFICATIONS_REG_KEY = "HasUnseenNotification";
        internal const string PRIME_SEEN_REG_KEY = "PrimeSeen";
        internal const string GAME_LAUNCHER_SEEN_REG_KEY = "GameLauncherSeen";
        internal const string GALLERY_SEEN_REG_KEY = "GallerySeen";
        internal const string MY_HOME_SEEN_REG_KEY = "MyHomeSeen";
        internal const string FIRST_RUN_REG_KEY = "FirstRun";
        internal const string RELEASE_NOTES_SEEN_REG_KEY = "ReleaseNotesSeen";
        internal const string RELEASE_NOTES_NO_SHOW_REG_KEY = "ReleaseNotesNoShow";
        internal const string ENABLE_FEATURE_REG_KEY = "EnableFeature";
        internal const string PROFILE_TUTORIAL_SEEN_REG_KEY = "ProfileTutorialSeen";
        internal const string MIGRATE_CREDENTIALS_REG_KEY = "MigrateCredentials";
        internal const string APP_LAUNCH_COUNT_REG_KEY = "AppLaunchCount";
        internal const string SHOW_STACK_SWITCH_REG_KEY = "ShowStackSwitch";
        internal const string OOBE_LAUNCH_TIME_REG_KEY = "OOBELaunchTime";
        internal const string IS_TILE_DISPLAY_REG_KEY = "IsTileDisplay";
        internal const string CUSTOM_EVENT_TARGET_NAME = "Microsoft.Services.Store.Engagement";
        internal const string CUSTOM_EVENT_TYPE_NAME = "CustomEvent";
        /// <summary>
        /// Compared by exact string equality against the caching flag fields, so any other casing
        /// counts as neither value.
        /// </summary>
        internal const string CACHING_ON = "cachingOn";
        internal const string CACHING_OFF = "cachingOff";
        internal const string DPI_SCALE_REG_KEY = "DPI_Scale";
        internal const string UNSEEN_NOTIFICATION_COUNT_REG_KEY = "UnseenNotificationCount";
        internal const string REFRESH_TOKEN_REG_KEY = "RefreshToken";
        internal const string AVATAR_IMAGES_LAST_SYNC = "AvatarImagesLastSync";
        internal const string LOG_DIAGNOSTICS_REG_KEY = "LogDiagnostics";
        internal const string SELECTED_HOST_REG_KEY = "SelectedHost";
        internal const string IS_LAUNCH_BY_GEFORCE_NOW_NOTIFICATION_KEY = "IsLaunchByGeForceNowNotification";
        internal const string GEFORCE_NOW_PROMO_OTP_REG_KEY = "GeForceNowPromoOTP";
        internal const string GEFORCE_NOW_REDIRECTION_ALERT_OTP_REG_KEY = "GeForceNowRedirectionAlert";

        #endregion

        #region Setting File Entries

        /// <summary>
        /// Static, so the list set through ListOfGamePlatformsToClearOnLogout is shared by every
        /// instance.
        /// </summary>
        private static List<GamePlatformName> _listOfGamePlatformsToClearOnLogout;
        internal const string LAUNCH_ACCOUNT = "LaunchAccount";
        internal const string LAUNCH_FRIENDS = "LaunchFriends";
        #endregion

        #region Public Properties

        /// <summary>
        /// Both base paths come from static readonly copies of Constants values, fixed once per
        /// process.
        /// </summary>
        public string AvatarBasePath => _avatarBaseFilePath;

        public string ImageBasePath => _imageBaseFilePath;

        #endregion

        #region Public Methods

        /// <summary>
        /// Logs the id and returns whatever the helper's SetClientID reports.
        /// </summary>
        public virtual bool SetClientId(string clientID)
        {
            CoreUtilitiesLogger.LogInfo("SetClientId: " + clientID + " ");
            AppSettingsHelper appSettingsHelper = new AppSettingsHelper(); ;
            return appSettingsHelper.SetClientID(clientID);
        }

        public List<GamePlatformName> ListOfGamePlatformsToClearOnLogout
        {
            get => _listOfGamePlatformsToClearOnLogout;
            set => _listOfGamePlatformsToClearOnLogout = value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Runs the getter and swallows any exception, returning default(R), e.g. null for string
        /// or false for bool, so a null _setting yields a default instead of throwing.
        /// </summary>
        public static R GetValue<R>(Func<R> valueToGet)
        {
            try
            {
                return valueToGet();
            }
            catch
            {
                return default(R);
            }
        }

        /// <summary>
        /// Runs the setter and swallows any exception, so a failed write is silent to the caller.
        /// </summary>
        public static void SetValue(Action valueToSet)
        {
            try
            {
                valueToSet();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Built from the current user's local application data folder; the folder is created on
        /// every access if missing, so reading this property has a file-system side effect.
        /// </summary>
        public static string LocalAppDataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HPOmenServices");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                return path;
            }
        }

        public string DynamicContentPath
        {
            get => GetChildFolder(LocalAppDataPath, "DynamicContent");
        }

        /// <summary>
        /// Combines the two paths and creates the folder, including any missing parents, if it does
        /// not exist; if childPath is rooted, Path.Combine returns childPath alone.
        /// </summary>
        public string GetChildFolder(string parentPath, string childPath)
        {
            string path = Path.Combine(parentPath, childPath);

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        /// <summary>
        /// Written by SaveMqttCertificate and deleted by RemoveCertficates; reading the path also
        /// creates LocalAppDataPath if missing.
        /// </summary>
        public string PathToCertificate
        {
            get => Path.Combine(LocalAppDataPath, "etc2319");
        }

        /// <summary>
        /// Paired with PathToCertificate; written by SaveMqttPrivateKey and deleted by
        /// RemoveCertficates.
        /// </summary>
        public string PathToPrivateKey
        {
            get => Path.Combine(LocalAppDataPath, "etk2319");
        }

        public string PathToNotifications
        {
            get => Path.Combine(LocalAppDataPath, "notifications.txt");
        }

        /// <summary>
        /// Read from the settings object inside GetValue, so a null settings object or a failing
        /// read gives null.
        /// </summary>
        public string WindowsStoreUrl
        {
            get => GetValue<string>(() => _setting?.WindowsStoreUrl);
        }

        public string AndroidStoreUrl
        {
            get => GetValue<string>(() => _setting?.AndroidStoreUrl);
        }

        public string AppStoreUrl
        {
            get => GetValue<string>(() => _setting?.AppStoreUrl);
        }

        /// <summary>
        /// The getter returns a fixed value; the setter only writes the HostUrl registry key, which
        /// this getter does not read back.
        /// </summary>
        public string HostUrl
        {
            get
            {
                return "https://www.games-cloud.example";
            }
            set
            {
                OmenCommandCenterSettingsProvider.SetStringValue(HOST_URL_REG_KEY, value);
            }
        }

        /// <summary>
        /// The getter always reports Production, so members that switch on CurrentStack take the
        /// Production branch; the setter only writes the registry key.
        /// </summary>
        public ServerStack CurrentStack
        {
            get
            {
                return ServerStack.Production;
            }
            set
            {
                OmenCommandCenterSettingsProvider.SetEnumValue(CURRENT_STACK_REG_KEY, value);
            }
        }

        /// <summary>
        /// One of the URL values actually read from the registry, with an empty string when the key
        /// is absent.
        /// </summary>
        public string MetadataAssetBaseUrl
        {
            get
            {
                return OmenCommandCenterSettingsProvider.GetStringValue(METADATA_ASSET_BASE_URL, "");
            }
            set
            {
                OmenCommandCenterSettingsProvider.SetStringValue(METADATA_ASSET_BASE_URL, value);
            }
        }

        /// <summary>
        /// Like HostUrl, the getter returns a fixed value and ignores what the setter writes.
        /// </summary>
        public string LoginHostUrl
        {
            get
            {
                return "https://directory.login.example";
            }
            set
            {
                OmenCommandCenterSettingsProvider.SetStringValue(LOGIN_HOST_URL_REG_KEY, value);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when the URL ends with "/", e.g. "a/" fails and "a"
        /// passes.
        /// </summary>
        private void VerifyUrlDoesNotEndWithSlash(string url)
        {
            if (url.EndsWith("/"))
                throw new InvalidOperationException("Url cannot end with slash");
        }

        /// <summary>
        /// Read-only base for the token endpoint when the HPBP login toggle is on.
        /// </summary>
        public string HPBPBaseUrl
        {
            get
            {
                return "https://oauth.platform.example/oauth/v1";
            }
        }


        /// <summary>
        /// Most endpoint URLs below append a path starting with "/" to this value, so it is
        /// expected without a trailing slash.
        /// </summary>
        public string BaseUrl
        {
            get
            {
                return "https://www.games-cloud.example";
            }
            set
            {
                OmenCommandCenterSettingsProvider.SetStringValue(BASE_URL_REG_KEY, value);
            }
        }

        public string MetadataBaseUrl
        {
            get
            {
                return "https://apigateway.games-cloud.example";
            }
            set
            {
                OmenCommandCenterSettingsProvider.SetStringValue(METADATA_BASE_URL_REG_KEY, value);
            }
        }

        /// <summary>
        /// Backed by a static field, so the current control name is shared by every instance.
        /// </summary>
        public string CurrentControl
        {
            get { return _currentControl; }
            set { _currentControl = value; }
        }
        private static string _currentControl;

        /// <summary>
        /// Timestamps default to 0 when the key is missing; this one also feeds the notifications
        /// query string.
        /// </summary>
        public long LastNotificationSeenTimestamp
        {
            get => OmenCommandCenterSettingsProvider.GetLongValue(LAST_NOTIFICATION_SEEN_TIMESTAMP_REG_KEY, 0);
            set => OmenCommandCenterSettingsProvider.SetLongValue(LAST_NOTIFICATION_SEEN_TIMESTAMP_REG_KEY, value);
        }

        public long LastToastNotificationSeenTimestamp
        {
            get => OmenCommandCenterSettingsProvider.GetLongValue(LAST_TOAST_NOTIFICATION_SEEN_TIMESTAMP_REG_KEY, 0);
            set => OmenCommandCenterSettingsProvider.SetLongValue(LAST_TOAST_NOTIFICATION_SEEN_TIMESTAMP_REG_KEY, value);
        }

        public long LastHomeContentTimestamp
        {
            get => OmenCommandCenterSettingsProvider.GetLongValue(LAST_HOME_CONTENT_TIMESTAMP_REG_KEY, 0);
            set => OmenCommandCenterSettingsProvider.SetLongValue(LAST_HOME_CONTENT_TIMESTAMP_REG_KEY, value);
        }

        /// <summary>
        /// The registry write happens even when the app-settings call fails, because the failure is
        /// caught and logged before it.
        /// </summary>
        public string RegisterType
        {
            get => OmenCommandCenterSettingsProvider.GetStringValue(REGISTER_TYPE_REG_KEY, "");
            set
            {
                try
                {
                    AppSettingsHelper.SetRegisterType(value);
                }
                catch (Exception ex)
                {
                    OMENTrace.Log.Error(string.Format("RegisterType: Error setting RegisterType in App Service. Error: {0}", ex));
                }
                OmenCommandCenterSettingsProvider.SetStringValue(REGISTER_TYPE_REG_KEY, value);
            }
        }

        /// <summary>
        /// Unlike RegisterType, both writes sit in one try, so if AppSettingsHelper.SetDeviceName
        /// throws, the registry keeps its old value.
        /// </summary>
        public string DeviceName
        {
            get
            {
                string val = OmenCommandCenterSettingsProvider.GetStringValue(DEVICE_NAME_REG_KEY, "");
                CoreUtilitiesLogger.LogInfo("DeviceName get with value: " + val);
                return val;
            }
            set
            {
                CoreUtilitiesLogger.LogInfo("DeviceName set with value: " + value);
                try
                {
                    AppSettingsHelper.SetDeviceName(value);
                    OmenCommandCenterSettingsProvider.SetStringValue(DEVICE_NAME_REG_KEY, value);
                }
                catch (Exception ex)
                {
                    OMENTrace.Log.Error(string.Format("DeviceName: Error setting DeviceName to '{0}'. Error: {1}", value, ex));
                }
            }
        }

        /// <summary>
        /// True when DeviceId is non-empty; after CleanForLogout sets DeviceId to empty with its
        /// caching flag still on, this stays false until a new id is set.
        /// </summary>
        public virtual bool IsLoggedIn
        {
            get
            {
                return !string.IsNullOrEmpty(DeviceId);
            }
        }

        /// <summary>
        /// Reads AccessToken, which fetches the current token and encrypts it, then decrypts that
        /// with the same key; returns true only when the decrypted text is non-empty. Each call
        /// replaces _cryptUtil with a new instance.
        /// </summary>
        public bool IsUnifiedLoggedIn
        {
            get
            {
                _cryptUtil = new CryptUtil();
                var key = _cryptUtil.GetDecrypt16bitKey();
                var encryptedAccessToken = AccessToken;
                var accessToken = _cryptUtil.DecryptData(key, encryptedAccessToken);


                if (string.IsNullOrEmpty(accessToken))
                    return false;
                return true;
            }

        }
        /// <summary>
        /// Setting this also saves and reloads the settings object under the shared lock, though
        /// the flag itself stays in static memory.
        /// </summary>
        public virtual bool IsFirstTimeUser
        {
            get
            {
                return _isFirstTimeUser;
            }
            set
            {
                _isFirstTimeUser = value;
                SaveAndReload();
            }
        }
        public virtual bool IsInitialSignOut
        {
            get
            {
                return _isInitialSignOut;
            }
            set
            {
                _isInitialSignOut = value;
                SaveAndReload();
            }
        }

        public virtual bool IsSignUp
        {
            get
            {
                return _isSignUp;
            }
            set
            {
                _isSignUp = value;
                SaveAndReload();
            }
        }

        /// <summary>
        /// These flags read the registry with false as the default when the key is missing.
        /// </summary>
        public bool LauncherTipDismissed
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(LAUNCHER_TIP_DISMISSED_REG_KEY, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(LAUNCHER_TIP_DISMISSED_REG_KEY, value);
        }

        public bool IsPrime
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(IS_PRIME_REG_KEY, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(IS_PRIME_REG_KEY, value);
        }

        public bool HasUnseenNotifications
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(HAS_UNSEEN_NOTIFICATIONS_REG_KEY, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(HAS_UNSEEN_NOTIFICATIONS_REG_KEY, value);
        }

        public bool PrimeSeen
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(PRIME_SEEN_REG_KEY, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(PRIME_SEEN_REG_KEY, value);
        }

        public bool GameLauncherSeen
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(GAME_LAUNCHER_SEEN_REG_KEY, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(GAME_LAUNCHER_SEEN_REG_KEY, value);
        }

        public bool GallerySeen
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(GALLERY_SEEN_REG_KEY, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(GALLERY_SEEN_REG_KEY, value);
        }

        public bool MyHomeSeen
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(MY_HOME_SEEN_REG_KEY, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(MY_HOME_SEEN_REG_KEY, value);
        }

        /// <summary>
        /// Defaults to true, so a missing key counts as a first run until something sets it to
        /// false.
        /// </summary>
        public bool FirstRun
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(FIRST_RUN_REG_KEY, true);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(FIRST_RUN_REG_KEY, value);
        }

        public bool ReleaseNotesSeen
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(RELEASE_NOTES_SEEN_REG_KEY, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(RELEASE_NOTES_SEEN_REG_KEY, value);
        }

        public bool ReleaseNotesNoShow
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(RELEASE_NOTES_NO_SHOW_REG_KEY, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(RELEASE_NOTES_NO_SHOW_REG_KEY, value);
        }

        /// <summary>
        /// A new object on each call; with the HPBP login toggle on it gives HPBPBaseUrl +
        /// "/token", otherwise a path under BaseUrl, both at version "1".
        /// </summary>
        public OCCCloudUrl SessionManagementTokenUrl
        {
            get
            {
                if (FeatureToggle.Instance.ShouldEnableHpbpLogin())
                {
                    return new OCCCloudUrl() { URL = $"{HPBPBaseUrl}/token", Version = "1" };
                }

                return new OCCCloudUrl() { URL = $"{BaseUrl}/gamestream/api/session/oauth/token", Version = "1" };
            }
        }

        public OCCCloudUrl SessionManagementTokenExchangeUrl => new OCCCloudUrl { URL = $"{BaseUrl}/gamestream/api/session/hpbp/token_exchange", Version = "1" };

        public string HPBPUserInfoBaseUrl => "https://api.platform.example/user";

        /// <summary>
        /// With the HPBP toggle on, this and SessionManagementUpdateUserInfoUrl give the same URL;
        /// otherwise the version is "2" when the avatar toggle is on and "1" when it is off.
        /// </summary>
        public OCCCloudUrl SessionManagementUserInfoUrl
        {
            get
            {
                if (FeatureToggle.Instance.ShouldEnableHpbpLogin())
                {
                    return new OCCCloudUrl() { URL = $"{HPBPUserInfoBaseUrl}/v1/users/me", Version = "1" };
                }

                return new OCCCloudUrl() { URL = $"{BaseUrl}/gamestream/api/session/userInfo", Version = FeatureToggle.Instance.ShouldEnableAvatar() ? "2" : "1" };
            }
        }

        public OCCCloudUrl SessionManagementUpdateUserInfoUrl
        {
            get
            {
                if (FeatureToggle.Instance.ShouldEnableHpbpLogin())
                {
                    return new OCCCloudUrl() { URL = $"{HPBPUserInfoBaseUrl}/v1/users/me", Version = "1" };
                }

                return new OCCCloudUrl() { URL = $"{BaseUrl}/gamestream/api/session/updateUserInfo", Version = FeatureToggle.Instance.ShouldEnableAvatar() ? "2" : "1" };
            }
        }

        /// <summary>
        /// No Version is set here, so the OCCCloudUrl default applies; the same holds for the game
        /// list, platform id and persona URLs.
        /// </summary>
        public OCCCloudUrl UnlinkPlatformUrl => new OCCCloudUrl() { URL = $"{BaseUrl}/gamestream/api/gamePlatformLink/DeletePlatformID" };

        /// <summary>
        /// Picks a login URL per server stack, with unknown stacks falling back to the Staging
        /// string; since CurrentStack always returns Production here, the Production case is the
        /// one taken.
        /// </summary>
        public string SteamLinkingUrl
        {
            get
            {
                switch (CurrentStack)
                {
                    case ServerStack.Dev:
                        return "https://steamcommunity.com/oauth/login?response_type=token&mobileminimal=1&client_id=YOUR_STEAM_DEV_CLIENT_ID&state=port_steam_idOfUser";
                    case ServerStack.Staging:
                        return "https://steamcommunity.com/oauth/login?response_type=token&mobileminimal=1&client_id=YOUR_STEAM_STAGING_CLIENT_ID&state=port_steam_idOfUser";
                    case ServerStack.Production:
                        return "https://steamcommunity.com/oauth/login?response_type=token&mobileminimal=1&client_id=YOUR_STEAM_PROD_CLIENT_ID&state=port_steam_idOfUser";
                    default:
                        return "https://steamcommunity.com/oauth/login?response_type=token&mobileminimal=1&client_id=YOUR_STEAM_STAGING_CLIENT_ID&state=port_steam_idOfUser";
                }
            }
        }

        /// <summary>
        /// Same URLs as the non-HPBP user info branches above, but without checking the HPBP login
        /// toggle.
        /// </summary>
        public OCCCloudUrl GamerHandleAvatarInfoUrl => new OCCCloudUrl() { URL = $"{BaseUrl}/gamestream/api/session/userInfo", Version = FeatureToggle.Instance.ShouldEnableAvatar() ? "2" : "1" };

        public OCCCloudUrl GamerHandleAvatarUpdateInfoUrl => new OCCCloudUrl() { URL = $"{BaseUrl}/gamestream/api/session/updateUserInfo", Version = FeatureToggle.Instance.ShouldEnableAvatar() ? "2" : "1" };

        public OCCCloudUrl SessionManagementGamerHandleValidationUrl => new OCCCloudUrl() { URL = $"{BaseUrl}/gamestream/api/session/validateGamerHandle", Version = "2" };

        public OCCCloudUrl AvatarImageMetadataUrl => new OCCCloudUrl() { URL = $"{BaseUrl}/gamestream/api/image/avatar/metadata", Version = "1" };

        public OCCCloudUrl DeviceManagementUrl => new OCCCloudUrl() { URL = $"{BaseUrl}/api/device", Version = "2" };

        public OCCCloudUrl authHPBPUrl => new OCCCloudUrl() { URL = $"{BaseUrl}/auth", Version = "1" };

        public OCCCloudUrl HomepageUrl => new OCCCloudUrl() { URL = $"{BaseUrl}/api/content/homepage", Version = "6" };

        public OCCCloudUrl GalleryContentUrl => new OCCCloudUrl() { URL = $"{BaseUrl}/api/content/carousal", Version = "5" };

        public OCCCloudUrl HomeServicesUrl => new OCCCloudUrl() { URL = $"{BaseUrl}/api/content/homepage/services", Version = "7" };

        public OCCCloudUrl DealsServicesUrl => new OCCCloudUrl() { URL = $"{BaseUrl}/api/content/deals/categories", Version = "7" };

        public OCCCloudUrl GetGameListURL => new OCCCloudUrl() { URL = $"{BaseUrl}/gamestream/api/gamePlatformLink/GetGameList" };

        public OCCCloudUrl GetPlatformIdUrl => new OCCCloudUrl() { URL = $"{BaseUrl}/gamestream/api/gamePlatformLink/GetPlatformID" };

        public OCCCloudUrl GetPlatformPersonaUrl => new OCCCloudUrl() { URL = $"{BaseUrl}/gamestream/api/gamePlatformLink/GetPersonaName" };

        /// <summary>
        /// An absolute URL that does not depend on BaseUrl.
        /// </summary>
        public OCCCloudUrl GetNewFeaturesToAnnounce => new OCCCloudUrl() { URL = "https://cdn.games-cloud.example/newFeatures/newFeaturesToAnnounce.json" };

        /// <summary>
        /// Builds the notifications request from BaseUrl plus a query of country, upper-cased
        /// culture name, a fixed OS value, a device type chosen by IsOmen and the last-seen
        /// timestamp, e.g. culture "en-US" and timestamp 0 give
        /// "...&amp;language=EN-US&amp;deviceOs=windows&amp;deviceType=...&amp;lastNotificationSeenTimestamp=0".
        /// </summary>
        private string GetNotificationsUrl()
        {
            var notificationApiUrl = BaseUrl + "/api/content/notifications";
            // Uses the calling thread's culture, so the language parameter can differ between
            // threads.
            var currentCulture = Thread.CurrentThread.CurrentCulture;
            var deviceTypeValue = FeatureToggle.Instance.IsOmen ? "&deviceType=PC_OMEN" : "&deviceType=PC_NONOMEN";
            var lastNotificationSeenTimestamptButton = "&lastNotificationSeenTimestamp=" + LastNotificationSeenTimestamp;
            // The country code is fetched synchronously from FeatureToggle on each build of the
            // URL.
            var queryString =
                       "?country=" + FeatureToggle.Instance.GetCountryCodeSync() +
                       "&language=" + currentCulture.Name.ToUpper() +
                       "&deviceOs=windows" +
                       deviceTypeValue + lastNotificationSeenTimestamptButton;
            notificationApiUrl += queryString;
            return notificationApiUrl;
        }

        /// <summary>
        /// Rebuilt on every access, so it always carries the latest LastNotificationSeenTimestamp
        /// from the registry.
        /// </summary>
        public OCCCloudUrl NotificationsUrl => new OCCCloudUrl() { URL = GetNotificationsUrl(), Version = "2" };

        /// <summary>
        /// Returns a new empty collection each time, so anything added to it is not kept.
        /// </summary>
        public StringCollection EnableFeatures => new StringCollection();
        public bool SkipCountryCodeCheck => false;

        /// <summary>
        /// Only stores the flag string; these setters do not refetch or clear the matching cached
        /// value.
        /// </summary>
        public string TokenCachingEnabled
        {
            get => _isTokenCachingEnabled;
            set => _isTokenCachingEnabled = value;
        }

        /// <summary>
        /// Routed through the static setter, which has the same effect as a direct assignment to
        /// the shared flag.
        /// </summary>
        public string RefreshTokenCachingEnabled
        {
            get => _isRefreshTokenCachingEnabled;
            set => SetRefreshTokenCachingEnabled(value);
        }

        public string UserIdCachingEnabled
        {
            get => _isUserIdCachingEnabled;
            set => _isUserIdCachingEnabled = value;
        }

        public string LastNameCachingEnabled
        {
            get => _isLastNameCachingEnabled;
            set => _isLastNameCachingEnabled = value;
        }

        public string FirstNameCachingEnabled
        {
            get => _isFirstNameCachingEnabled;
            set => _isFirstNameCachingEnabled = value;
        }

        public string IdentityProviderCachingEnabled
        {
            get => _isIdentityProviderCachingEnabled;
            set => _isIdentityProviderCachingEnabled = value;
        }

        public string GamerHandleCachingEnabled
        {
            get => _isGamerHandleCachingEnabled;
            set => _isGamerHandleCachingEnabled = value;
        }

        public string AvatarIdCachingEnabled
        {
            get => _isAvatarIdCachingEnabled;
            set => _isAvatarIdCachingEnabled = value;
        }

        public string AvatarNameCachingEnabled
        {
            get => _isAvatarNameCachingEnabled;
            set => _isAvatarNameCachingEnabled = value;
        }

        public string UserNameCachingEnabled
        {
            get => _isUserNameCachingEnabled;
            set => _isUserNameCachingEnabled = value;
        }

        /// <summary>
        /// Starts from the user's local application data folder and, when the app has a package
        /// identity, moves into that package's local cache folder; it then appends fixed subfolders
        /// and creates the result if missing.
        /// </summary>
        public string ProfileImagePath
        {
            get
            {
                string tempFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                try
                {
                    string familyName = Package.Current.Id.FamilyName;
                    tempFolder = Path.Combine(tempFolder, "Packages", familyName, "LocalCache", "Local");
                }
                catch (InvalidOperationException)
                {
                    // Thrown when the app has no package identity.
                }

                string folder = Path.Combine(tempFolder, "HP_Inc", "IXVEVO.Omen", "ProfileImages");

                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                return folder;
            }
        }

        /// <summary>
        /// Fetches the id from AppSettingsHelper only when its caching flag is null or off, then
        /// caches it; the result is never null because SetDeviceIdField maps null to an empty
        /// string.
        /// </summary>
        public virtual string DeviceId
        {
            get
            {
                // StackFrame(1) names the calling method, so the log shows who asked for the id.
                CoreUtilitiesLogger.LogInfo("CommonStore: DeviceId Get: stack: " + new StackFrame(1, true).GetMethod().Name);

                if (_isDeviceIDCachingEnabled == null || _isDeviceIDCachingEnabled == CACHING_OFF)
                {
                    CoreUtilitiesLogger.LogInfo("CommonStore: Sending Message to PubCache to get DeviceId.");
                    AppSettingsHelper appSettingsHelper = new AppSettingsHelper();
                    SetDeviceIdField(appSettingsHelper.GetDeviceID());

                    // Unlike the other account getters, this sets the flag to on even when it was
                    // CACHING_OFF, so an off flag gives one more fetch and then caching resumes.
                    SetDeviceIdCachingEnabled(CACHING_ON);
                }

                CoreUtilitiesLogger.LogInfo("CommonStore: DeviceId: " + _deviceIDField);
                return _deviceIDField;
            }
            // Sends the id to AppSettingsHelper first, then updates the cached field without
            // touching the caching flag.
            set
            {
                CoreUtilitiesLogger.LogInfo("CommonStore: Set DeviceId with value :" + value + ", for stack: " + new StackFrame(1, true).GetMethod().Name);
                IXVEVO.UnifiedLogin.Utilities.AppSettingsHelper.SetDeviceID(value);
                SetDeviceIdField(value);
            }
        }

        private static void SetDeviceIdCachingEnabled(string cachingEnabled)
        {
            _isDeviceIDCachingEnabled = cachingEnabled;
        }

        /// <summary>
        /// Normalises null to string.Empty, so an empty id and a missing id look the same to
        /// IsLoggedIn.
        /// </summary>
        private static void SetDeviceIdField(string deviceId)
        {
            _deviceIDField = string.IsNullOrEmpty(deviceId) ? string.Empty : deviceId;
        }

        /// <summary>
        /// Ignores TokenCachingEnabled and fetches the token on every get, storing and returning
        /// its encrypted form; an empty or null token becomes an empty string through EncryptValue.
        /// </summary>
        public string AccessToken
        {
            get
            {
                AppSettingsHelper appSettingsHelper = new AppSettingsHelper();
                SetSessionTokenField(EncryptValue(appSettingsHelper.GetAccessToken()));
                return _sessionTokenField;
            }
            // Expects an already encrypted value; it decrypts with the shared key and stores the
            // given value only when the decrypted text is non-empty, so an empty input leaves the
            // field unchanged. The next get replaces the field anyway.
            set
            {
                _cryptUtil = new CryptUtil();
                var key = _cryptUtil.GetDecrypt16bitKey();
                var accessToken = _cryptUtil.DecryptData(key, value);

                CoreUtilitiesLogger.LogInfo("Sending Message to PubCache to set Session_token");
                if (!string.IsNullOrEmpty(accessToken))
                {
                    CoreUtilitiesLogger.LogInfo("SessionToken Not empty or null. Set it in PubCache");
                    SetSessionTokenField(value);
                }
                else
                {
                    CoreUtilitiesLogger.LogInfo("SessionToken is empty or null.");
                }
            }
        }

        private static void SetSessionTokenField(string sessionToken)
        {
            _sessionTokenField = sessionToken;
        }

        private static void SetRefreshTokenField(string refreshToken)
        {
            _refreshTokenField = refreshToken;
        }

        private static void SetTokenCachingEnabled(string tokenCachingEnabled)
        {
            _isTokenCachingEnabled = tokenCachingEnabled;
        }
        private static void SetRefreshTokenCachingEnabled(string refreshTokenCachingEnabled)
        {
            _isRefreshTokenCachingEnabled = refreshTokenCachingEnabled;
        }
        /// <summary>
        /// Refetches from GetSessionTokens when the flag is null or off and stores the encrypted
        /// refresh token; with the flag on, the cached value, which may be null after logout, is
        /// returned as is.
        /// </summary>
        public string RefreshToken
        {
            get
            {
                if (_isRefreshTokenCachingEnabled == null || _isRefreshTokenCachingEnabled == CACHING_OFF)
                {
                    CoreUtilitiesLogger.LogInfo("RefreshToken Get: stack: " + new StackFrame(1, true).GetMethod().Name);
                    CoreUtilitiesLogger.LogInfo("Sending Message to PubCache to get Refresh_token.");

                    AppSettingsHelper appSettingsHelper = new AppSettingsHelper();
                    SessionTokens sessionTokens = appSettingsHelper.GetSessionTokens();
                    SetRefreshTokenField(EncryptValue(sessionTokens.RefreshToken));

                    // Only a null flag is switched on; a flag that is CACHING_OFF stays off, so
                    // every later get fetches again.
                    if (_isRefreshTokenCachingEnabled == null)
                        SetRefreshTokenCachingEnabled(CACHING_ON);
                }

                return _refreshTokenField;
            }
            // Like the AccessToken setter, the value is kept only if it decrypts to non-empty
            // text, and it is stored in its encrypted form.
            set
            {
                _cryptUtil = new CryptUtil();
                var key = _cryptUtil.GetDecrypt16bitKey();

                var refreshToken = _cryptUtil.DecryptData(key, value);
                CoreUtilitiesLogger.LogInfo("RefreshToken Set: stack: " + new StackFrame(1, true).GetMethod().Name);
                if (!string.IsNullOrEmpty(refreshToken))
                {
                    CoreUtilitiesLogger.LogInfo("RefreshToken Not empty or null. Set it in PubCache");
                    SetRefreshTokenField(value);
                }
                else
                {
                    CoreUtilitiesLogger.LogInfo("RefreshToken is EMPTY or NULL. Skip setting in PubCache. for stack: " + new StackFrame(1, true).GetMethod().Name);
                }
            }
        }

        /// <summary>
        /// Returns FirstName as cached, which is the encrypted form when it came from the getter's
        /// fetch.
        /// </summary>
        public string GetFirstNameFromStore()
        {
            return FirstName;
        }

        /// <summary>
        /// Fetches the account info when the flag is null or off and caches the encrypted user
        /// name, or an empty string when there is no account info.
        /// </summary>
        public string UserName
        {
            get
            {
                if (_isUserNameCachingEnabled == null || _isUserNameCachingEnabled == CACHING_OFF)
                {
                    var email = string.Empty;
                    AppSettingsHelper appSettingsHelper = new AppSettingsHelper();
                    AccountInfo accountInfo = appSettingsHelper.GetAccountInfo();
                    if (accountInfo is object)
                        email = accountInfo.UserName;
                    SetEmailField(EncryptValue(email));

                    if (_isUserNameCachingEnabled == null)
                        SetUserNameCachingEnabled(CACHING_ON);
                }

                return _emailField;
            }
            // Stores the value as given without encrypting it or setting the flag; with the flag
            // still null, the next get fetches and overwrites it, e.g. set "x", then get returns
            // the fetched value, not "x".
            set => SetEmailField(value);
        }

        private static void SetEmailField(string email)
        {
            _emailField = email;
        }

        private static void SetUserNameCachingEnabled(string userNameCachingEnabled)
        {
            _isUserNameCachingEnabled = userNameCachingEnabled;
        }

        /// <summary>
        /// Same fetch-then-cache pattern as UserName, caching the encrypted user id; the setter
        /// stores its value as given and leaves the flag unchanged.
        /// </summary>
        public string UserId
        {
            get
            {
                if (_isUserIdCachingEnabled == null || _isUserIdCachingEnabled == CACHING_OFF)
                {
                    var userId = string.Empty;
                    AppSettingsHelper appSettingsHelper = new AppSettingsHelper();
                    AccountInfo accountInfo = appSettingsHelper.GetAccountInfo();
                    if (accountInfo is object)
                        userId = accountInfo.UserId;
                    SetUserIdField(EncryptValue(userId));

                    if (_isUserIdCachingEnabled == null)
                        SetUserIdCachingEnabled(CACHING_ON);
                }

                return _userIdField;
            }
            set
            {
                CoreUtilitiesLogger.LogInfo("Sending Message to PubCacheto set USERID");
                SetUserIdField(value);
            }
        }

        /// <summary>
        /// Has no caching flag: it refetches whenever the field is null or empty and stores the
        /// value unencrypted, so an account with no horizon id is fetched again on every read.
        /// </summary>
        public string HorizonUserId
        {
            get
            {
                if (string.IsNullOrEmpty(_horizonUserIdField))
                {
                    AppSettingsHelper appSettingsHelper = new AppSettingsHelper();
                    AccountInfo accountInfo = appSettingsHelper.GetAccountInfo();
                    var userId = string.Empty;
                    if (accountInfo is object)
                    {
                        CoreUtilitiesLogger.LogInfo("HorizonUserId. accountInfo is not null");
                        userId = accountInfo.HorizonUserId;
                    } 
                    CoreUtilitiesLogger.LogInfo("accountInfo. to " + accountInfo?.HorizonUserId);
                    SetHorizonUserIdField(userId);
                }

                CoreUtilitiesLogger.LogInfo("_horizonUserIdField: " + _horizonUserIdField);

                return _horizonUserIdField;
            }
        }

        private static void SetHorizonUserIdField(string userId)
        {
            CoreUtilitiesLogger.LogInfo("SetHorizonUserIdField. to " + userId);
            _horizonUserIdField = userId;
        }

        private static void SetUserIdField(string userId)
        {
            _userIdField = userId;
        }

        private static void SetUserIdCachingEnabled(string userIdCachingEnabled)
        {
            _isUserIdCachingEnabled = userIdCachingEnabled;
        }

        /// <summary>
        /// Same pattern as UserName: fetch on a null or off flag, cache the encrypted first name,
        /// switch a null flag to on.
        /// </summary>
        public string FirstName
        {
            get
            {
                if (_isFirstNameCachingEnabled == null || _isFirstNameCachingEnabled == CACHING_OFF)
                {
                    var firstName = string.Empty;

                    AppSettingsHelper appSettingsHelper = new AppSettingsHelper();
                    var accountInfo = appSettingsHelper.GetAccountInfo();
                    if (accountInfo is object)
                        firstName = accountInfo.FirstName;
                    SetFirstNameField(EncryptValue(firstName));

                    if (_isFirstNameCachingEnabled == null)
                        SetFirstNameCachingEnabled(CACHING_ON);
                }

                return _firstNameField;
            }
            set => SetFirstNameField(value);
        }

        private static void SetFirstNameField(string firstName)
        {
            _firstNameField = firstName;
        }

        private static void SetFirstNameCachingEnabled(string firstNameCachingEnabled)
        {
            _isFirstNameCachingEnabled = firstNameCachingEnabled;
        }

        /// <summary>
        /// Backed by the last-name field, flag and accountInfo.LastName, so the alias is the
        /// account's last name in encrypted form.
        /// </summary>
        public string AliasName
        {
            get
            {
                if (_isLastNameCachingEnabled == null || _isLastNameCachingEnabled == CACHING_OFF)
                {
                    var lastName = string.Empty;
                    AppSettingsHelper appSettingsHelper = new AppSettingsHelper();
                    var accountInfo = appSettingsHelper.GetAccountInfo();
                    if (accountInfo is object)
                        lastName = accountInfo.LastName;
                    SetLastNameField(EncryptValue(lastName));

                    if (_isLastNameCachingEnabled == null)
                        SetLastNameCachingEnabled(CACHING_ON);
                }

                return _lastNameField;
            }
            set => SetLastNameField(value);
        }

        private static void SetLastNameField(string lastName)
        {
            _lastNameField = lastName;
        }

        private static void SetLastNameCachingEnabled(string lastNameCachingEnabled)
        {
            _isLastNameCachingEnabled = lastNameCachingEnabled;
        }

        /// <summary>
        /// Same fetch-then-cache pattern, caching the encrypted identity provider.
        /// </summary>
        public string IdentityProvider
        {
            get
            {
                if (_isIdentityProviderCachingEnabled == null || _isIdentityProviderCachingEnabled == CACHING_OFF)
                {
                    var identityProvider = string.Empty;
                    AppSettingsHelper appSettingsHelper = new AppSettingsHelper();
                    var accountInfo = appSettingsHelper.GetAccountInfo();
                    if (accountInfo is object)
                        identityProvider = accountInfo.IdentityProvider;
                    SetIdentityProviderField(EncryptValue(identityProvider));

                    if (_isIdentityProviderCachingEnabled == null)
                        SetIdentityProviderCachingEnabled(CACHING_ON);
                }

                return _identityProviderField;
            }
            set => SetIdentityProviderField(value);
        }

        private static void SetIdentityProviderField(string identityProvider)
        {
            _identityProviderField = identityProvider;
        }

        private static void SetIdentityProviderCachingEnabled(string identityProviderCachingEnabled)
        {
            _isIdentityProviderCachingEnabled = identityProviderCachingEnabled;
        }

        /// <summary>
        /// Same pattern; the setter stores its value as given and does not change the flag.
        /// </summary>
        public string GamerHandle
        {
            get
            {
                if (_isGamerHandleCachingEnabled == null || _isGamerHandleCachingEnabled == CACHING_OFF)
                {
                    var gamerHandle = string.Empty;
                    AppSettingsHelper appSettingsHelper = new AppSettingsHelper();

                    var accountInfo = appSettingsHelper.GetAccountInfo();
                    if (accountInfo is object)
                        gamerHandle = accountInfo.GamerHandle;
                    SetGamerHandleField(EncryptValue(gamerHandle));

                    if (_isGamerHandleCachingEnabled == null)
                        SetGamerHandleCachingEnabled(CACHING_ON);
                }
                return _gamerHandleField;
            }
            set
            {
                SetGamerHandleField(value);
            }
        }

        private static void SetGamerHandleField(string gamerHandle)
        {
            _gamerHandleField = gamerHandle;
        }

        private static void SetGamerHandleCachingEnabled(string gamerHandleCachingEnabled)
        {
            _isGamerHandleCachingEnabled = gamerHandleCachingEnabled;
        }

        /// <summary>
        /// Same pattern, caching the encrypted avatar id.
        /// </summary>
        public string AvatarId
        {
            get
            {
                if (_isAvatarIdCachingEnabled == null || _isAvatarIdCachingEnabled == CACHING_OFF)
                {
                    var avatarId = string.Empty;
                    AppSettingsHelper appSettingsHelper = new AppSettingsHelper();

                    var accountInfo = appSettingsHelper.GetAccountInfo();
                    if (accountInfo is object)
                        avatarId = accountInfo.AvatarId;
                    SetAvatarIdField(EncryptValue(avatarId));

                    if (_isAvatarIdCachingEnabled == null)
                        SetAvatarIdCachingEnabled(CACHING_ON);
                }

                return _avatarIdField;
            }
            set => SetAvatarIdField(value);
        }

        private static void SetAvatarIdField(string avatarId)
        {
            _avatarIdField = avatarId;
        }

        private static void SetAvatarIdCachingEnabled(string avatarIdCachingEnabled)
        {
            _isAvatarIdCachingEnabled = avatarIdCachingEnabled;
        }

        /// <summary>
        /// Same pattern, caching the encrypted avatar name.
        /// </summary>
        public string AvatarName
        {
            get
            {
                if (_isAvatarNameCachingEnabled == null || _isAvatarNameCachingEnabled == CACHING_OFF)
                {
                    var avatarName = string.Empty;
                    AppSettingsHelper appSettingsHelper = new AppSettingsHelper();

                    var accountInfo = appSettingsHelper.GetAccountInfo();
                    if (accountInfo is object)
                        avatarName = accountInfo.AvatarName;
                    SetAvatarNameField(EncryptValue(avatarName));

                    if (_isAvatarNameCachingEnabled == null)
                        SetAvatarNameCachingEnabled(CACHING_ON);
                }

                return _avatarNameField;
            }
            set => SetAvatarNameField(value);
        }

        private static void SetAvatarNameField(string avatarName)
        {
            _avatarNameField = avatarName;
        }

        private static void SetAvatarNameCachingEnabled(string avatarNameCachingEnabled)
        {
            _isAvatarNameCachingEnabled = avatarNameCachingEnabled;
        }

        /// <summary>
        /// Registry-backed with 0 as the default when the key is missing.
        /// </summary>
        public long AvatarImagesLastSync
        {
            get => OmenCommandCenterSettingsProvider.GetLongValue(AVATAR_IMAGES_LAST_SYNC, 0);
            set => OmenCommandCenterSettingsProvider.SetLongValue(AVATAR_IMAGES_LAST_SYNC, value);
        }

        /// <summary>
        /// Both schema versions default to 0 when the key is missing.
        /// </summary>
        public int GamesTableSchemaVersion
        {
            get => OmenCommandCenterSettingsProvider.GetIntegerValue(GAMES_TABLE_SCHEMA_VERSION, 0);
            set => OmenCommandCenterSettingsProvider.SetIntegerValue(GAMES_TABLE_SCHEMA_VERSION, value);
        }

        public int ProfilesTableSchemaVersion
        {
            get => OmenCommandCenterSettingsProvider.GetIntegerValue(PROFILES_TABLE_SCHEMA_VERSION, 0);
            set => OmenCommandCenterSettingsProvider.SetIntegerValue(PROFILES_TABLE_SCHEMA_VERSION, value);
        }

        /// <summary>
        /// As with DeviceName, the registry is written only if AppSettingsHelper.SetThingName
        /// succeeds; any failure is logged and swallowed.
        /// </summary>
        public string ThingName
        {
            get => OmenCommandCenterSettingsProvider.GetStringValue(THING_NAME_REG_KEY, "");

            set
            {
                try
                {
                    CoreUtilitiesLogger.LogInfo("ThingName get with value: " + value);
                    AppSettingsHelper.SetThingName(value);
                    OmenCommandCenterSettingsProvider.SetStringValue(THING_NAME_REG_KEY, value);
                }
                catch (Exception ex)
                {
                    OMENTrace.Log.Error(string.Format("ThingName: Error setting ThingName to '{0}'. Error: {1}", value, ex));
                }
            }
        }

        public bool IsGamesSortOrderReversed
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(MY_GAMES_SORT_ORDER_REG_KEY, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(MY_GAMES_SORT_ORDER_REG_KEY, value);
        }

        public string MyGamesSort
        {
            get => OmenCommandCenterSettingsProvider.GetStringValue(MY_GAMES_SORT_REG_KEY, "");
            set => OmenCommandCenterSettingsProvider.SetStringValue(MY_GAMES_SORT_REG_KEY, value);
        }

        public bool IsDisplayAsTile
        {
            // Defaults to true, so tile display is the layout when nothing was saved.
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(IS_TILE_DISPLAY_REG_KEY, true);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(IS_TILE_DISPLAY_REG_KEY, value);
        }

        /// <summary>
        /// Reads and writes the settings object through GetValue/SetValue, so a null settings
        /// object reads as false and ignores writes; the setter then saves and reloads.
        /// </summary>
        public bool ShouldMigrateCredentials
        {
            get => GetValue(() => _setting.MigrateCredentials);
            set
            {
                SetValue(() => _setting.MigrateCredentials = value);
                SaveAndReload();
            }
        }

        public bool ProfileTutorialSeen
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(PROFILE_TUTORIAL_SEEN_REG_KEY, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(PROFILE_TUTORIAL_SEEN_REG_KEY, value);
        }

        public long AppLaunchCount
        {
            // Stored as a long, defaulting to 0 when the key is missing.
            get => OmenCommandCenterSettingsProvider.GetLongValue(APP_LAUNCH_COUNT_REG_KEY, 0);
            set => OmenCommandCenterSettingsProvider.SetLongValue(APP_LAUNCH_COUNT_REG_KEY, value);
        }

        public bool LaunchAccount
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(LAUNCH_ACCOUNT, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(LAUNCH_ACCOUNT, value);
        }

        public bool LaunchFriends
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(LAUNCH_FRIENDS, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(LAUNCH_FRIENDS, value);
        }
        #endregion
        /// <summary>
        /// Both save methods overwrite the target file through WriteToFile and return its success
        /// flag.
        /// </summary>
        public bool SaveMqttCertificate(string data)
        {
            return WriteToFile(PathToCertificate, data);
        }

        public bool SaveMqttPrivateKey(string data)
        {
            return WriteToFile(PathToPrivateKey, data);
        }
        #region Public Methods
        /// <summary>
        /// Reload failures are logged by message only and not rethrown.
        /// </summary>
        public void Reload()
        {
            try
            {
                _setting?.Reload();
            }
            catch (Exception ex)
            {
                OMENTrace.Log.Error("OCCCommonStore: Reload [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// Clears stored login data in this order: registry values and certificate files, then the
        /// device id, the settings object and finally the static caches, all under the shared lock.
        /// </summary>
        public void CleanForLogout()
        {
            CoreUtilitiesLogger.LogInfo("CleanForLogout cleaning registry.");

            // Wrapped in SetValue, so an exception outside the inner try stops the remaining steps
            // without reaching the caller.
            SetValue(() =>
            {
                lock (_lock)
                {
                    // clear registry values
                    try
                    {
                        // Writing empty strings resets these registry values; DeviceID is not
                        // cleared here but through the DeviceId setter below.
                        OmenCommandCenterSettingsProvider.SetStringValue(USER_NAME_REG_KEY, string.Empty);
                        OmenCommandCenterSettingsProvider.SetStringValue(ACCESSS_TOKEN_REG_KEY, string.Empty);
                        OmenCommandCenterSettingsProvider.SetStringValue(USER_ID_REG_KEY, string.Empty);
                        OmenCommandCenterSettingsProvider.SetStringValue(THING_NAME_REG_KEY, string.Empty);
                        // Inside the try, so a failure deleting the files is logged and the rest
                        // of the cleanup still runs.
                        RemoveCertficates();
                    }
                    catch (Exception e)
                    {
                        CoreUtilitiesLogger.LogError("OCCCommonStore:  CleanForLogout:  " + e.Message);
                    }

                    // Goes through the DeviceId setter, which also sends the empty id to
                    // AppSettingsHelper and leaves the device id caching flag as it was.
                    DeviceId = string.Empty;
                    // Marks the settings object logged out and persists it; the null checks keep a
                    // null settings object from stopping the cleanup.
                    if (_setting is object)
                        _setting.IsLoggedIn = false;
                    _setting?.Save();
                    _setting?.Reload();

                    // set static variables back to null
                    SetSessionTokenField(null);
                    // These four cached fields are reset while their caching flags are left as
                    // they are, so while a flag stays "cachingOn", the matching getter returns null
                    // rather than fetching again. The remaining account fields are cleared below,
                    // and their flags too unless caching is off, so that they are fetched again.
                    SetRefreshTokenField(null);
                    SetUserIdField(null);
                    SetEmailField(null);
                    SetFirstNameField(null);
                    // Each flag that was CACHING_OFF stays off and every other flag goes back to
                    // null, so the next get of these fields fetches fresh account data.
                    SetFirstNameCachingEnabled(_isFirstNameCachingEnabled == CACHING_OFF ? CACHING_OFF : null);
                    SetLastNameField(null);
                    SetLastNameCachingEnabled(_isLastNameCachingEnabled == CACHING_OFF ? CACHING_OFF : null);
                    SetIdentityProviderField(null);
                    SetIdentityProviderCachingEnabled(_isIdentityProviderCachingEnabled == CACHING_OFF ? CACHING_OFF : null);
                    SetGamerHandleField(null);
                    SetGamerHandleCachingEnabled(_isGamerHandleCachingEnabled == CACHING_OFF ? CACHING_OFF : null);
                    SetAvatarIdField(null);
                    SetAvatarIdCachingEnabled(_isAvatarIdCachingEnabled == CACHING_OFF ? CACHING_OFF : null);
                    SetAvatarNameField(null);
                    SetAvatarNameCachingEnabled(_isAvatarNameCachingEnabled == CACHING_OFF ? CACHING_OFF : null);
                    // Clearing this field is enough for HorizonUserId to refetch on the next read,
                    // since it has no caching flag.
                    SetHorizonUserIdField(null);
                }
            });
        }

        /// <summary>
        /// Deletes the file, then writes the new text; returns true on success and false with a
        /// logged message on any failure. A missing file does not make the delete throw, and a real
        /// file system is used when none is passed.
        /// </summary>
        protected bool WriteToFile(string fileName, string data, IFileSystem fileSystem = null)
        {
            fileSystem = fileSystem ?? new FileSystem();

            try
            {
                fileSystem.File.Delete(fileName);
                fileSystem.File.WriteAllText(fileName, data);
                return true;
            }
            catch (Exception message)
            {
                OMENTrace.Log.Error("Error while try to Write to file: " + message.Message);
                return false;
            }
        }
        /// <summary>
        /// Deletes both key files; exceptions from the deletes propagate, otherwise it returns
        /// true.
        /// </summary>
        public bool RemoveCertficates()
        {
            File.Delete(PathToCertificate);
            File.Delete(PathToPrivateKey);
            return true;
        }

        /// <summary>
        /// Dev and Staging map to the same URL, Production to its own, and any other stack gives an
        /// empty string.
        /// </summary>
        public string MyAccountUrl(ServerStack stack)
        {
            string url = string.Empty;
            switch (stack)
            {
                case ServerStack.Dev:
                    url = "https://myaccount.stg.login.example/uaa/";
                    break;

                case ServerStack.Staging:
                    url = "https://myaccount.stg.login.example/uaa/";
                    break;

                case ServerStack.Production:
                    url = "https://myaccount.login.example/uaa/";
                    break;
                default:
                    break;
            }

            return url;
        }

        /// <summary>
        /// Saves then reloads the settings object under the shared lock, swallowing failures
        /// through SetValue; with a null settings object it does nothing.
        /// </summary>
        protected void SaveAndReload()
        {
            SetValue(() =>
            {
                lock (_lock)
                {
                    _setting?.Save();
                    _setting?.Reload();
                }
            });
        }

        /// <summary>
        /// Copies five login values from the settings object into the registry where the registry
        /// is still empty, then blanks them in the settings object and saves, all while holding the
        /// shared lock.
        /// </summary>
        public virtual void MoveLoginInfoToReg()
        {
            lock (_lock)
            {
                LogInfo?.Invoke(this, "MoveLoginInfoToReg");
                // Each value is copied only when its registry entry is empty, so values already in
                // the registry are kept over the settings copy.
                MoveValueToRegIfNeeded(ACCESSS_TOKEN_REG_KEY, _setting?.AccessToken);
                MoveValueToRegIfNeeded(DEVICE_ID_REG_KEY, _setting?.DeviceId);
                MoveValueToRegIfNeeded(USER_ID_REG_KEY, _setting?.UserId);
                MoveValueToRegIfNeeded(USER_NAME_REG_KEY, _setting?.UserName);
                MoveValueToRegIfNeeded(THING_NAME_REG_KEY, _setting?.ThingName);

                // The blanking runs after all copies, so a value is cleared from the settings
                // object only after it had its chance to move; a null settings object is logged
                // instead.
                SetValue(() =>
                {
                    if (_setting != null)
                    {
                        _setting.AccessToken = string.Empty;
                        _setting.DeviceId = string.Empty;
                        _setting.UserName = string.Empty;
                        _setting.UserId = string.Empty;
                        _setting.ThingName = string.Empty;
                    }
                    else
                    {
                        CoreUtilitiesLogger.LogError("Common Store Settings is set to null");
                    }
                });

                // Persists the blanked settings; re-entering the shared lock here is allowed
                // because the same thread already holds it.
                SaveAndReload();
            }
        }

        /// <summary>
        /// Writes the value only when the registry entry is empty and the value is non-empty, e.g.
        /// registry "" with "abc" writes "abc", while registry "x" or an empty value leaves the
        /// registry unchanged.
        /// </summary>
        internal virtual void MoveValueToRegIfNeeded(string regKey, string settingValue)
        {
            if (string.IsNullOrEmpty(OmenCommandCenterSettingsProvider.GetStringValue(regKey, "")) && !string.IsNullOrEmpty(settingValue))
            {
                OmenCommandCenterSettingsProvider.SetStringValue(regKey, settingValue);
            }
        }

        /// <summary>
        /// Defaults to 1.0 when the key is missing.
        /// </summary>
        public double DPI_Scale
        {
            get => OmenCommandCenterSettingsProvider.GetDoubleValue(DPI_SCALE_REG_KEY, 1.0);
            set => OmenCommandCenterSettingsProvider.SetDoubleValue(DPI_SCALE_REG_KEY, value);
        }

        /// <summary>
        /// Always false; no registry value is read.
        /// </summary>
        public bool LogDiagnostics => false;


#endregion

        #region Private Methods

        /// <summary>
        /// Creates the crypto helper if needed and gets the key before checking the input; null or
        /// empty data returns an empty string, anything else the encrypted string.
        /// </summary>
        private string EncryptValue(string data)
        {
            if (_cryptUtil == null)
                _cryptUtil = new CryptUtil();
            var key = _cryptUtil.GetDecrypt16bitKey();
            if (string.IsNullOrEmpty(data))
                return string.Empty;
            return _cryptUtil.EncryptString(key, data);
        }
        #endregion

/// <summary>
/// Completes at once with false and sends nothing.
/// </summary>
public Task<bool> SendMSFTEventAsync(string message)
{
  return Task.FromResult(false);
}

        /// <summary>
        /// Resolves to "IconCache", a different folder from IconCachePath's "IconsCache"; both are
        /// created on access.
        /// </summary>
        public string OldIconCachePath => GetChildFolder(LocalAppDataPath, "IconCache");

        /// <summary>
        /// Stored and read back from the registry, with an empty string by default.
        /// </summary>
        public string SelectedHost
        {
            get
            {
                return OmenCommandCenterSettingsProvider.GetStringValue(SELECTED_HOST_REG_KEY, "");
            }
            set
            {
                OmenCommandCenterSettingsProvider.SetStringValue(SELECTED_HOST_REG_KEY, value);
            }
        }

        /// <summary>
        /// The getter always returns false; the setter writes the registry key, which this getter
        /// does not read.
        /// </summary>
        public bool ShowStackSwitch
        {
            get => false;
            set
            {
                OmenCommandCenterSettingsProvider.SetBooleanValue(SHOW_STACK_SWITCH_REG_KEY, value);
            }
        }

        /// <summary>
        /// Parent of the local and remote icon folders; each access creates any missing folder in
        /// the chain.
        /// </summary>
        protected string IconCachePath => GetChildFolder(LocalAppDataPath, "IconsCache");

        public string LocalIconCachePath => GetChildFolder(IconCachePath, "LocalIcons");

        public string RemoteIconCachePath => GetChildFolder(IconCachePath, "RemoteIcons");

        /// <summary>
        /// A plain instance auto-property held in memory, separate from the registry-backed
        /// property that follows.
        /// </summary>
        public bool IsLaunchByGeForceNowNotificationKey { get ; set ; }
        public bool IsLaunchByGeForceNowNotification
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(IS_LAUNCH_BY_GEFORCE_NOW_NOTIFICATION_KEY, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(IS_LAUNCH_BY_GEFORCE_NOW_NOTIFICATION_KEY, value);
        }

        /// <summary>
        /// Stored as a registry string, empty by default.
        /// </summary>
        public string GeForceNowPromoOTP
        {
            get => OmenCommandCenterSettingsProvider.GetStringValue(GEFORCE_NOW_PROMO_OTP_REG_KEY, string.Empty);
            set => OmenCommandCenterSettingsProvider.SetStringValue(GEFORCE_NOW_PROMO_OTP_REG_KEY, value);
        }


        /// <summary>
        /// Backed by the registry key named for the redirection alert, false by default.
        /// </summary>
        public bool ShowGfnRedirectionAlert
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(GEFORCE_NOW_REDIRECTION_ALERT_OTP_REG_KEY, false);
            set => OmenCommandCenterSettingsProvider.SetBooleanValue(GEFORCE_NOW_REDIRECTION_ALERT_OTP_REG_KEY, value);
        }

        /// <summary>
        /// Backed by a static field, so the loaded state is shared by every instance.
        /// </summary>
        public bool IsGameStoreModuleLoaded { get => _isGameStoreModuleLoaded; set => _isGameStoreModuleLoaded = value; }

    }
}
