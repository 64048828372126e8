using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.UnifiedLogin.Storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IXVEVO.UnifiedLogin.Utilities
{
    /// <summary>
    /// This class has the methods that are used in reading app settings.
    /// Hiding these methods from external users.
    /// </summary>
    public class AppSettingsHelper
    {
        public static bool IsRunningFromTestAutomation { get; set; } = false;

        private static bool IsUserLoggedIn { get; set; }

        private static string AccessToken { get; set; }
        private static string RefreshToken { get; set; }

        private static AccountInfo AccountInfo { get; set; }

        //Added lock to prevent cross thread collision for token set
        private static SemaphoreSlim _locker = new SemaphoreSlim(1);

        /// <summary>
        /// Static state is filled once per process from the shared publisher cache and then kept
        /// current by the change handlers registered here, so instance methods read cached values
        /// rather than hitting the cache each time.
        /// </summary>
        static AppSettingsHelper()
        {
            // Unregistering before registering keeps a handler from being attached twice if this
            // setup runs again, which would otherwise fire each update more than once.
            SessionPublisherStorage.Instance.UnregisterContentChangedEvent(SessionPublisherUpdate);
            SessionPublisherStorage.Instance.RegisterContentChangedEvent(SessionPublisherUpdate);
            LoginStatusPublisherStorage.Instance.UnregisterContentChangedEvent(LoginStatusPublisherUpdate);
            LoginStatusPublisherStorage.Instance.RegisterContentChangedEvent(LoginStatusPublisherUpdate);
            AccountPublisherStorage.Instance.UnregisterContentChangedEvent(AccountPublisherUpdate);
            AccountPublisherStorage.Instance.RegisterContentChangedEvent(AccountPublisherUpdate);

            // The handlers are called directly once because registration alone only reacts to
            // later changes; without this the cached login status and account info stay at their
            // defaults until another app writes.
            LoginStatusPublisherUpdate();
            SessionPublisherUpdate();
            AccountPublisherUpdate();
        }

        private static void AccountPublisherUpdate()
        {
            Log.Info("AppSettingsHelper.AccountPublisherStorage");
            AccountInfo = AccountPublisherStorage.Instance.ReadAccountInfo();
        }

        private static void LoginStatusPublisherUpdate()
        {
            Log.Info("AppSettingsHelper.LoginStatusPublisherUpdate");
            IsUserLoggedIn = LoginStatusPublisherStorage.Instance.GetLoginStatus();
        }

        /// <summary>
        /// Only the access token is read; the refresh token is discarded. A non-blank token clears
        /// the auto-logout flag, but a blank one leaves the flag as it was.
        /// </summary>
        private static void SessionPublisherUpdate()
        {
            Log.Info("AppSettingsHelper.SessionPublisherUpdate");
            SessionPublisherStorage.Instance.ReadTokens(out var accessToken, out _);

            var accessTokenNotEmpty = !string.IsNullOrWhiteSpace(accessToken);
            if (accessTokenNotEmpty)
            {
                new CommonStore().IsAutoLoggedOut = false;
            }
        }

        /// <summary>
        /// Read the publisher cache symbol which decides whether to show 
        /// social features, treated as login status.
        /// </summary>
        /// <returns></returns>
        public virtual bool GetLoginStatus()
        {
            Log.Info("GetLoginStatus : Reading from Publisher Cache");
            return IsUserLoggedIn;
        }

        /// <summary>
        /// Checks whether the new token may overwrite the current one.
        /// Overwrite is not allowed when the new token has the same issuer
        /// and does not expire later than the current token.
        /// </summary>
        /// <param name="sessionToken"></param>
        /// <param name="accessToken"></param>
        public bool AllowOverwriteToken(string sessionToken, string accessToken)
        {
            Log.Info("AllowOverwriteToken: get called.");
            HttpRequestHelper httpHelper = new HttpRequestHelper();
            string issuer = String.Empty;
            string newIssuer = string.Empty;
            string lExp = string.Empty;
            string lNewExp = string.Empty;
            try
            {
                // The semaphore allows one caller at a time into the comparison; it is released in
                // the finally block on every path, including the early return.
                _locker.Wait();

                // With no current token there is nothing to protect, so the method falls through
                // and allows the overwrite.
                if (!String.IsNullOrEmpty(accessToken))
                {
                    Log.Info("AllowOverwriteToken: check if new token has longer expiry time.");
                    httpHelper.IdentifyIssuerAndExpiry(accessToken, ref issuer, ref lExp);
                    Log.Info("AllowOverwriteToken: current token exp: " + lExp);
                    // Int64.Parse throws if the expiry field is missing or not numeric; the catch
                    // below logs this and the method then returns true, so any token that cannot
                    // be parsed is allowed to overwrite.
                    DateTime curTokenExp = HttpRequestHelper.FromUnixTimestamp(Int64.Parse(lExp));
                    httpHelper.IdentifyIssuerAndExpiry(sessionToken, ref newIssuer, ref lNewExp);
                    Log.Info("AllowOverwriteToken: new token exp: " + lNewExp);
                    if (System.DateTime.Compare(HttpRequestHelper.FromUnixTimestamp(Int64.Parse(lNewExp)), curTokenExp) <= 0
                        && issuer == newIssuer)
                    {
                        Log.Info("AllowOverwriteToken: skip storing the new token as it has short expiry time.");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Info("AllowOverwriteToken: exception " + ex.Message);
            }
            finally
            {
                _locker.Release();
            }

            return true;
        }

        /// <summary>
        /// set the loginstatus for social features.
        /// </summary>
        /// <param name="accessToken"></param>
        /// <param name="refreshToken"></param>
        /// <returns></returns>
        public virtual bool SetLoginStatus(string accessToken, string refreshToken)
        {
            Log.Info("SetLoginStatus: RefTok present:" + !string.IsNullOrEmpty(refreshToken) + ".");

            var accessTokenToStore = string.IsNullOrEmpty(accessToken) ? string.Empty : accessToken;
            var refreshTokenToStore = string.IsNullOrEmpty(refreshToken) ? string.Empty : refreshToken;

            var currentAccessTokenExists = false;
            string currentAccessToken;

            if (!string.IsNullOrEmpty(accessTokenToStore))
            {
                SessionPublisherStorage.Instance.GetAccessToken(out currentAccessToken);
                if (!AllowOverwriteToken(accessTokenToStore, currentAccessToken))
                {
                    // A rejected overwrite still reports success so callers do not treat keeping
                    // the longer-lived token as a failure; the login status is not touched in that
                    // case.
                    return true;
                }
            }

            var success = SessionPublisherStorage.Instance.WriteTokens(accessTokenToStore, refreshTokenToStore, out currentAccessTokenExists);

            // Account info is re-read right after the token write so the cached copy matches what
            // the write left in the shared cache.
            AccountPublisherUpdate();

            // Login status follows only whether an access token was given, not whether the write
            // succeeded.
            IsUserLoggedIn = !string.IsNullOrEmpty(accessTokenToStore) ? true : false;

            LoginStatusPublisherStorage.Instance.SetLoginStatus(IsUserLoggedIn);

            return success;
        }

        /// <summary>
        /// get access token.
        /// </summary>
        /// <returns></returns>
        public virtual string GetAccessToken()
        {
            string accessToken, refreshToken;
            SessionPublisherStorage.Instance.ReadTokens(out accessToken, out refreshToken);
            return accessToken;
        }

        /// <summary>
        /// Get access and refresh token.
        /// </summary>
        /// <returns></returns>
        public virtual SessionTokens GetSessionTokens()
        {
            string accessToken, refreshToken;
            SessionPublisherStorage.Instance.ReadTokens(out accessToken, out refreshToken);
            return new SessionTokens(accessToken, refreshToken);
        }

        /// <summary>
        /// set access and refresh token.
        /// </summary>
        /// <param name="accessToken"></param>
        /// <param name="refreshToken"></param>
        /// <returns></returns>
        public virtual bool SetSessionTokens(string accessToken, string refreshToken)
        {
            return SetLoginStatus(accessToken, refreshToken);
        }

        /// <summary>
        /// Sets the client ID in cache.
        /// </summary>
        /// <param name="clientId"></param>
        /// <returns></returns>
        public virtual bool SetClientID(string clientId)
        {
            var success = CommonSettingsPublisherStorage.Instance.WriteData(clientId, "ClientID", out var clientIDexists);
            return success;
        }

        /// <summary>
        /// Gets the client ID from cache.
        /// </summary>
        /// <returns></returns>
        public virtual string GetClientID()
        {
            var clientId = string.Empty;
            clientId = CommonSettingsPublisherStorage.Instance.ReadData("ClientID");

            clientId = string.IsNullOrEmpty(clientId) ? string.Empty : clientId;

            return clientId;
        }

        /// <summary>
        /// Wrapper function to SetDeviceID, for UT purpose.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public virtual bool SetDeviceIDWrapper(String deviceId)
        {
            return SetDeviceID(deviceId);
        }

        /// <summary>
        /// Sets the device ID in cache.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public static bool SetDeviceID(string deviceId)
        {
            Log.Info($"Setting DeviceIdInfo data in PubCache: {deviceId}");
            var success = DeviceIdPublisherStorage.Instance.WriteDeviceIdInfo(deviceId);
            Log.Info($"Setting DeviceIdInfo data in PubCache Success? : {success}");
            return success;
        }

        /// <summary>
        /// Gets the device ID from cache.
        /// </summary>
        /// <returns></returns>
        public virtual string GetDeviceID()
        {
            Log.Info($"Getting DeviceIdInfo data from PubCache");
            var devId = DeviceIdPublisherStorage.Instance.ReadDeviceIdInfo();
            devId = string.IsNullOrEmpty(devId) ? string.Empty : devId;

            Log.Info($"Getting DeviceIdInfo data from PubCache : {devId}");
            return devId;
        }

        /// <summary>
        /// This method reads the AccountInfo model class data from shared pubcache.
        /// </summary>
        /// <returns></returns>
        public virtual AccountInfo GetAccountInfo()
        {
            Log.Info($"AppSettingsHelper.GetAccountInfo: cached info");
            return AccountInfo;
        }

        /// <summary>
        /// Wrapper function to SetAccountInfo, for UT purpose.
        /// </summary>
        /// <param name="accountInfo"></param>
        /// <returns></returns>
        internal virtual bool SetAccountInfoWrapper(AccountInfo accountInfo)
        {
            return SetAccountInfo(accountInfo);
        }

        ///<summary>
        /// This method stores the AccountInfo model class data into shared pubcache.
        /// </summary>
        /// <param name="accountInfo"></param>
        public static bool SetAccountInfo(AccountInfo accountInfo)
        {
            return AccountPublisherStorage.Instance.WriteAccountInfo(accountInfo);
        }

        /// <summary>
        /// Gets server stack
        /// </summary>
        /// <returns></returns>
        public virtual async Task<ServerStack> GetServerStack()
        {
            return await Task.Run(() =>
            {
                var settings = GetCommonSettings();
                if (settings == null) //retry once
                {
                    Log.Info("GetServerStack: failed to read stack setting, retrying.");
                    settings = GetCommonSettings();
                    if (settings == null)
                    {
                        Log.Info("GetServerStack: failed to read stack setting... default.");
                        return ServerStack.Production;
                    }
                }

                Log.Info($"GetServerStack: server stack: {settings.ServerStack.ToString()}");
                return settings.ServerStack;
            });
        }

        /// <summary>
        /// Gets common settings
        /// </summary>
        /// <returns></returns>
        public virtual CommonSettings GetCommonSettings()
        {
            return CommonSettingsPublisherStorage.Instance.ReadCommonSettings();
        }

        /// <summary>
        /// Sets common settings
        /// </summary>
        /// <returns></returns>
        public static bool SetCommonSettings(CommonSettings settings)
        {
            var success = CommonSettingsPublisherStorage.Instance.WriteCommonSettings(settings, out var _);
            return success;
        }

        /// <summary>
        /// Gets blocked notification categories
        /// </summary>
        /// <returns></returns>
        public static string GetBlockedNotificationCategories()
        {
            var blockedCategories = string.Empty;
            blockedCategories = CommonSettingsPublisherStorage.Instance.ReadData("BlockedNotificationCategoryList");

            blockedCategories = string.IsNullOrEmpty(blockedCategories) ? string.Empty : blockedCategories;

            return blockedCategories;
        }

        /// <summary>
        /// Sets blocked notification categories
        /// </summary>
        /// <returns></returns>
        public static bool SetBlockedNotificationCategories(string blockedCategories)
        {
            var categoriesSuccess = CommonSettingsPublisherStorage.Instance.WriteData(blockedCategories, "BlockedNotificationCategoryList", out var _);
            return categoriesSuccess;
        }

        /// <summary>
        /// Gets IsOffensiveGamerHandle from pubCache
        /// </summary>
        /// <returns></returns>
        public static bool GetIsOffensiveGamerHandle()
        {
            return ConvertToBool(CommonSettingsPublisherStorage.Instance.ReadData("IsOffensiveGamerHandle"), false);
        }

        /// <summary>
        /// Write the IsOffensiveGamerHandle to pubCache
        /// </summary>
        /// <returns></returns>
        public static bool SetIsOffensiveGamerHandle(bool data)
        {
            var success = CommonSettingsPublisherStorage.Instance.WriteData(data, "IsOffensiveGamerHandle", out var _);
            return success;
        }

        /// <summary>
        /// Gets IsGameActivityPrivacyOn from pubCache
        /// </summary>
        /// <returns></returns>
        public static bool GetIsGameActivityPrivacyOn()
        {
            return ConvertToBool(CommonSettingsPublisherStorage.Instance.ReadData("IsGameActivityPrivacyOn"), false);
        }

        /// <summary>
        /// Wrapper function to SetIsGameActivityPrivacyOn , for UT purpose.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal virtual bool SetIsGameActivityPrivacyOnWrapper(bool data)
        {
            return SetIsGameActivityPrivacyOn(data);
        }

        /// <summary>
        /// Write the setIsGameActivityPrivacyOn to pubCache
        /// </summary>
        /// <returns></returns>
        public static bool SetIsGameActivityPrivacyOn(bool data)
        {
            var success = CommonSettingsPublisherStorage.Instance.WriteData(data, "IsGameActivityPrivacyOn", out var _);
            return success;
        }

        /// <summary>
        /// Gets device type
        /// </summary>
        /// <returns></returns>
        public static string GetDeviceType()
        {
            string deviceType;
            deviceType = deviceType = CommonSettingsPublisherStorage.Instance.ReadData("DeviceType");

            deviceType = string.IsNullOrEmpty(deviceType) ? string.Empty : deviceType;

            return deviceType;
        }

        /// <summary>
        /// Wrapper function to SetDeviceType, for UT purpose.
        /// </summary>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public virtual bool SetDeviceTypeWrapper(string deviceType)
        {
            return SetDeviceType(deviceType);
        }

        /// <summary>
        /// Sets device type
        /// </summary>
        /// <returns></returns>
        public static bool SetDeviceType(string deviceType)
        {
            var success = CommonSettingsPublisherStorage.Instance.WriteData(deviceType, "DeviceType", out var _);
            return success;
        }

        /// <summary>
        /// Gets device name
        /// </summary>
        /// <returns></returns>
        public static string GetDeviceName()
        {
            var deviceName = CommonSettingsPublisherStorage.Instance.ReadData("DeviceName");

            deviceName = string.IsNullOrEmpty(deviceName) ? string.Empty : deviceName;

            return deviceName;
        }

        /// <summary>
        /// Wrapper function to SetDeviceName, for UT purpose.
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        public virtual bool SetDeviceNameWrapper(string deviceName)
        {
            return SetDeviceName(deviceName);
        }

        /// <summary>
        /// Sets device name
        /// </summary>
        /// <returns></returns>
        public static bool SetDeviceName(string deviceName)
        {
            Log.Info($"Setting DeviceIdInfo data in PubCache, device name: {deviceName}");
            var success = CommonSettingsPublisherStorage.Instance.WriteData(deviceName, "DeviceName", out var _);
            Log.Info($"Setting DeviceIdInfo data in PubCache Success? : {success}");
            return success;
        }

        /// <summary>
        /// Gets thing name
        /// </summary>
        /// <returns></returns>
        public static string GetThingName()
        {
            var thingName = CommonSettingsPublisherStorage.Instance.ReadData("ThingName");

            thingName = string.IsNullOrEmpty(thingName) ? string.Empty : thingName;

            return thingName;
        }

        /// <summary>
        /// Wrapper function to SetThingName, for UT purpose.
        /// </summary>
        /// <param name="thingName"></param>
        /// <returns></returns>
        public virtual bool SetThingNameWrapper(string thingName)
        {
            return SetThingName(thingName);
        }

        /// <summary>
        /// Sets thing name
        /// </summary>
        /// <returns></returns>
        public static bool SetThingName(string thingName)
        {
            Log.Info($"Setting DeviceIdInfo data in PubCache, thing: {thingName}");
            var success = CommonSettingsPublisherStorage.Instance.WriteData(thingName, "ThingName", out var _);
            Log.Info($"Setting DeviceIdInfo data in PubCache Success? : {success}");
            return success;
        }

        /// <summary>
        /// Gets registered outside OGH
        /// </summary>
        /// <returns></returns>
        public static bool GetRegisteredOutsideOGH()
        {
            return ConvertToBool(CommonSettingsPublisherStorage.Instance.ReadData("RegisteredOutsideOGH"), false);
        }

        /// <summary>
        /// Sets registered outside OGH
        /// </summary>
        /// <returns></returns>
        public static bool SetRegisteredOutsideOGH(bool registeredOutsideOGH)
        {
            var success = CommonSettingsPublisherStorage.Instance.WriteData(registeredOutsideOGH, "RegisteredOutsideOGH", out var registeredOutsideOGHexists);
            return success;
        }

        /// <summary>
        /// Gets register type
        /// </summary>
        /// <returns></returns>
        public static string GetRegisterType()
        {
            var registerType = CommonSettingsPublisherStorage.Instance.ReadData("RegisteredType");

            registerType = string.IsNullOrEmpty(registerType) ? string.Empty : registerType;

            return registerType;
        }

        /// <summary>
        /// Sets register type
        /// </summary>
        /// <returns></returns>
        public static bool SetRegisterType(string registerType)
        {
            var success = CommonSettingsPublisherStorage.Instance.WriteData(registerType, "RegisteredType", out var _);
            return success;
        }

        /// <summary>
        /// Wrapper function to ReadGameInformationPrivacyToggle , for UT purpose.
        /// </summary>
        /// <returns></returns>
        internal virtual bool ReadGameInformationPrivacyToggleWrapper()
        {
            return ReadGameInformationPrivacyToggle();
        }

        /// <summary>
        /// Read the ReadGameInformationPrivacyToggle from publisher.
        /// </summary>
        /// <returns></returns>
        public static bool ReadGameInformationPrivacyToggle()
        {
            return ConvertToBool(CommonSettingsPublisherStorage.Instance.ReadData("GameInformationPrivacyToggle"), false);
        }

        /// <summary>
        ///  Wrapper function to ReadOGHVersionToggle , for UT purpose.
        /// </summary>
        /// <returns></returns>
        internal virtual bool ReadOGHVersionToggleWrapper()
        {
            return ReadOGHVersionToggle();
        }

        /// <summary>
        /// Read the ReadOGHVersionToggle from publisher.
        /// </summary>
        /// <returns></returns>
        public static bool ReadOGHVersionToggle()
        {
            return ConvertToBool(CommonSettingsPublisherStorage.Instance.ReadData("OGHVersionToggle"), false);
        }

        /// <summary>
        /// Wrriter the OGHVersionToggle to publisher.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool SetOGHVersionToggle(bool data)
        {
            var success = CommonSettingsPublisherStorage.Instance.WriteData(data, "OGHVersionToggle", out var _);
            return success;
        }

        /// <summary>
        /// Wrapper function to ReadVSAppCenterLoggingToggle , for UT purpose.
        /// </summary>
        /// <returns></returns>
        internal virtual bool ReadVSAppCenterLoggingToggleWrapper()
        {
            return ReadVSAppCenterLoggingToggle();
        }

        /// <summary>
        /// Reads VSAppCenterLoggingToggle setting publisher cache
        /// </summary>
        /// <returns></returns>
        public static bool ReadVSAppCenterLoggingToggle()
        {
            return ConvertToBool(CommonSettingsPublisherStorage.Instance.ReadData("VSAppCenterLoggingToggle"), false);
        }

        /// <summary>
        /// Sets VSAppCenterLoggingToggle setting publisher cache
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool SetVSAppCenterLoggingToggle(bool data)
        {
            var success = CommonSettingsPublisherStorage.Instance.WriteData(data, "VSAppCenterLoggingToggle", out var _);
            return success;
        }

        /// <summary>
        /// Write the GameInformationPrivacyToggle to publisher.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool WriteGameInformationPrivacyToggle(bool data)
        {
            var success = CommonSettingsPublisherStorage.Instance.WriteData(data, "GameInformationPrivacyToggle", out var _);
            return success;
        }

        /// <summary>
        /// Convert string to Bool if not will return a defalut value.
        /// </summary>
        /// <param name="strValue"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private static bool ConvertToBool(string strValue, bool defaultValue)
        {
            bool result;
            if (!bool.TryParse(strValue, out result))
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Checks if the store setting is not set and re-sets the variables in store
        /// </summary>
        /// <returns></returns>
        public static bool CheckSetRequiredStoreSettings()
        {
            var store = new CommonStore();
            if (store.Descriptor == ConstantsUnifiedLogin.AppDescriptor.UNSET)
            {
                UpdateStoreFromPubCache();
                SetUserAgentInStore();
                //register common setting listener
                CommonSettingsPublisherStorage.Instance.RegisterContentChangedEvent(CommonSettingsListener);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Handle common setting change
        /// </summary>
        internal static void CommonSettingsListener()
        {

            Log.Info("CommonSettings: sync common settings to store.");
            UpdateStoreFromPubCache();
        }

        /// <summary>
        /// Reads information from Pubcache and updates to common store for UI to reference
        /// </summary>
        internal static void UpdateStoreFromPubCache()
        {
            try
            {
                var acInfo = AccountPublisherStorage.Instance.ReadAccountInfo();

                var isBlockedNotifications = CommonSettingsPublisherStorage.Instance.ReadData("BlockedNotificationCategoryList");
                isBlockedNotifications = string.IsNullOrEmpty(isBlockedNotifications) ? string.Empty : isBlockedNotifications;

                var commonsettings = CommonSettingsPublisherStorage.Instance.ReadCommonSettings();

                //Updates the CommonStore with values that can be accessed by other Features
                var commonStore = new CommonStore
                {
                    CountryCode = commonsettings.CountryCode,
                    IsChinaUser = acInfo?.CountryResidence.ToLower() == "cn",
                    IsInChina = commonsettings.CountryCode.ToLower() == "cn",
                    IsFriendsToggleEnabled = commonsettings.FriendsToggle,
                    IsWeChatEnabled = commonsettings.WeChatStatus,
                    IsRewardsEnabled = commonsettings.RewardsStatus,
                    IsNotificationSettingsEnabled = commonsettings.NotificationSettings,
                    BlockedNotificationCategory = isBlockedNotifications,
                    IsWELVAVELWeChatWebView2Enabled = commonsettings.WELVAVELWeChatWebView2Status,
                    IsWELVAVELWeChatWebEnabled = commonsettings.WELVAVELWeChatWebStatus,
                    OneCloudMigrationEnabled = commonsettings.OneCloudMigrationEnableToggle
                };

                Log.Info($"UpdateStoreFromPubCache: onecloud enabled: {commonsettings.OneCloudMigrationEnableToggle}");

                var gameActivityPrivacyOn = CommonSettingsPublisherStorage.Instance.ReadData("IsGameActivityPrivacyOn");
                Log.Info("UpdateStoreFromPubCache : Retrieved game activity privacy setting: " + gameActivityPrivacyOn + ".");

                //Overwrite existing setting in Pubcache from 64 bit Settings
                commonsettings.ServerStack = commonStore.CurrentServerStack;

                CommonSettingsPublisherStorage.Instance.WriteCommonSettings(commonsettings, out _);
            }
            catch (Exception)
            {
                //Publisher is not set yet
            }
        }

        /// <summary>
        /// Set a user-agnet as per product
        /// </summary>
        internal static void SetUserAgentInStore()
        {
            //Reads the store to check current product in which Settings dll is running
            var commonStore = new CommonStore();

            var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            switch (commonStore.Descriptor)
            {
                case ConstantsUnifiedLogin.AppDescriptor.OASIS:
                    commonStore.IsAutoRenewEnabled = true;
                    commonStore.UserAgent = "Oasis-UL-" + version;
                    break;
                case ConstantsUnifiedLogin.AppDescriptor.LIGHTSTUDIO:
                    commonStore.UserAgent = "LightStudio-UL-" + version;
                    break;
                default:
                    commonStore.UserAgent = "OGH-UL-" + version;
                    break;
            }
        }
    }

}
