/*
 * Stores the shared settings as one SharedData map in the settings file, reached through a single
 * lazily created instance. ReadCommonSettings turns each key of _fieldIDList into a CommonSettings
 * property and uses the list's default whenever a value is missing or unreadable, or the file
 * can't be read. WriteCommonSettings and the single-field WriteData both hold the base lock while
 * they reread the file. Each skips the write when nothing differs; otherwise it stamps timestamp,
 * version and originator and writes the whole map back. The base watcher is created with
 * notifications for this app's own changes turned on.
 */
using System;
using System.Collections.Generic;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.Storage
{
    public class CommonSettingsPublisherStorage : BasePublisherStorage<SharedData>
    {
        /// <summary>
        /// Guards only the first creation of the instance.
        /// </summary>
        private static Object _syncObj = new Object();

        /// <summary>
        /// Keys serve both as stored field names and as the cases of the two switches below. Each
        /// default must have the type UpdateCommonSettingField casts it to (ServerStack, string or
        /// bool), or reading that field throws. A key missing from GetCommonSettingWithFieldID is
        /// written as "".
        /// </summary>
        private static readonly Dictionary<String, object> _fieldIDList = new Dictionary<String, object>()
        {
            { Constants.SERVER_STACK, Constants.DEFAULT_SERVER_STACK },
            { Constants.COUNTRY_CODE, Constants.DEFAULT_COUNTRY_CODE },
            { Constants.WE_CHAT_STATUS, Constants.DEFAULT_WECHAT_STATUS},
            { Constants.FRIENDS_TOGGLE, Constants.DEFAULT_FRIENDS_TOGGLE},
            { Constants.REWARDS_STATUS, Constants.DEFAULT_REWARDS},
            { Constants.NOTIFICATION_SETTINGS, Constants.DEFAULT_NOTIFICATION_SETTINGS},
            { Constants.GAME_INFORMATION_PRIVACY_TOGGLE, Constants.DEFAULT_GAME_INFORMATION_PRIVACY_TOGGLE},
            { Constants.IS_OFFENSIVE_GAMER_HANDLE, Constants.DEFAULT_IS_OFFENSIVE_GAMER_HANDLE},
            { Constants.IS_GAME_ACTIVITY_PRIVACY_ON, Constants.DEFAULT_IS_GAME_ACTIVITY_PRIVACY_ON },
            { Constants.OGH_VERSION_TOGGLE, Constants.DEFAULT_OGH_VERSION_TOGGLE },
            { Constants.VS_APP_CENTER_LOGGING_TOGGLE, Constants.DEFAULT_VS_APP_CENTER_LOGGING_TOGGLE },
            { Constants.WELVAVEL_WE_CHAT_STATUS, Constants.DEFAULT_WELVAVEL_WE_CHAT_STATUS },
            { Constants.WELVAVEL_WE_CHAT_WEBVIEW_STATUS, Constants.DEFAULT_WELVAVEL_WE_CHAT_WEBVIEW_STATUS },
            { Constants.ONECLOUD_MIGRATION_ENABLE_TOGGLE, Constants.DEFAULT_ONECLOUD_MIGRATION_ENABLE },
            { Constants.UPDATE_DONE, Constants.DEFAULT_ONECLOUD_MIGRATION_ENABLE }
        };

        /// <summary>
        /// volatile makes the unlocked null check in Instance see a fully built object published by
        /// another thread.
        /// </summary>
        private static volatile CommonSettingsPublisherStorage _instance;
        internal CommonSettingsPublisherStorage() : base("SettingsPublisherStorage", Constants.SETTINGS_CONFIG_FILE, true)
        {
        }

        public static CommonSettingsPublisherStorage Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new CommonSettingsPublisherStorage();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns the decrypted value; it returns null when the file is missing, empty or
        /// unreadable, and "" when the key is absent.
        /// </summary>
        public String ReadData(string fieldID)
        {
            String data = null;
            try
            {
                SharedData sddata = this.Read(true);
                if (sddata != null && sddata.Data.Count > 0)
                {
                    data = this.GetValue(sddata, fieldID);
                    Log.Info($"SettingsPublisherStorage: read data: {fieldID}, {data}");
                }
                else
                {
                    Log.Info($"SettingsPublisherStorage: read data: {fieldID}: no data present");
                }
            }
            catch (Exception e)
            {
                Log.Info($"SettingsPublisherStorage : read data: {fieldID}: exception {e.Message}");
            }
            return data;
        }

        /// <summary>
        /// bool.ToString gives "True" or "False"; lowering it matches the form WriteCommonSettings
        /// stores, so CompareValue treats a stored "true" as unchanged.
        /// </summary>
        public bool WriteData(bool data, string fieldID, out bool sharedDataUpdated)
        {
            return this.WriteData(data.ToString().ToLower(), fieldID, out sharedDataUpdated);
        }

        /// <summary>
        /// Never returns null: if the file is missing or empty, or reading throws, the block at the
        /// end builds the object from defaults.
        /// </summary>
        public virtual CommonSettings ReadCommonSettings()
        {
            CommonSettings result = null;
            SharedData data = null;

            try
            {
                data = this.Read(true);

                if (data != null && data.Data.Count > 0)
                {
                    result = new CommonSettings();

                    foreach (var field in _fieldIDList)
                    {
                        UpdateCommonSettingField(field.Key, result, data);
                    }

                    Log.Info(
                        $"{Constants.SETTINGS_CLASS}: " +
                        $"read data: server stack: {result.ServerStack}, " +
                        $"country code: {result.CountryCode}, " +
                        $"wechat: {result.WeChatStatus}, " +
                        $"friends toggle: {result.FriendsToggle}, " +
                        $"rewards: {result.RewardsStatus}, " +
                        $"notifications: {result.NotificationSettings}, " +
                        $"game activity privacy: {result.IsGameActivityPrivacyOn}, " +
                        $"OGH version toggle: {result.OGHVersionToggle}");
                }
                else
                {
                    Log.Info($"SettingsPublisherStorage: Reading session data: no data present");
                }
            }
            catch (Exception e)
            {
                Log.Info($"SettingsPublisherStorage: exception {e.Message}");
            }

            // Reached when data is null or empty; each GetValue then yields "", so each field
            // takes its default, with ServerStack still following Store.IsProd.
            if (null == result)
            {
                result = new CommonSettings();

                foreach (var field in _fieldIDList)
                {
                    UpdateCommonSettingField(field.Key, result, data);
                }
            }

            return result;
        }

        /// <summary>
        /// Gives the exact string form written to the file: the enum name for ServerStack, the
        /// country code unchanged, and lowercase "true" or "false" for each bool.
        /// </summary>
        private string GetCommonSettingWithFieldID(string fieldID, CommonSettings commonSettings)
        {
            if (null == commonSettings || string.IsNullOrEmpty(fieldID))
            {
                return string.Empty;
            }

            switch (fieldID)
            {
                case Constants.SERVER_STACK:
                    return commonSettings.ServerStack.ToString();
                case Constants.COUNTRY_CODE:
                    return commonSettings.CountryCode.ToString();
                case Constants.WE_CHAT_STATUS:
                    return commonSettings.WeChatStatus.ToString().ToLower();
                case Constants.FRIENDS_TOGGLE:
                    return commonSettings.FriendsToggle.ToString().ToLower();
                case Constants.REWARDS_STATUS:
                    return commonSettings.RewardsStatus.ToString().ToLower();
                case Constants.NOTIFICATION_SETTINGS:
                    return commonSettings.NotificationSettings.ToString().ToLower();
                case Constants.GAME_INFORMATION_PRIVACY_TOGGLE:
                    return commonSettings.GameInformationPrivacyToggle.ToString().ToLower();
                case Constants.IS_OFFENSIVE_GAMER_HANDLE:
                    return commonSettings.IsOffensiveGamerHandle.ToString().ToLower();
                case Constants.IS_GAME_ACTIVITY_PRIVACY_ON:
                    return commonSettings.IsGameActivityPrivacyOn.ToString().ToLower();
                case Constants.OGH_VERSION_TOGGLE:
                    return commonSettings.OGHVersionToggle.ToString().ToLower();
                case Constants.VS_APP_CENTER_LOGGING_TOGGLE:
                    return commonSettings.VSAppCenterLoggingToggle.ToString().ToLower();
                case Constants.WELVAVEL_WE_CHAT_STATUS:
                    return commonSettings.WELVAVELWeChatWebStatus.ToString().ToLower();
                case Constants.WELVAVEL_WE_CHAT_WEBVIEW_STATUS:
                    return commonSettings.WELVAVELWeChatWebView2Status.ToString().ToLower();
                case Constants.ONECLOUD_MIGRATION_ENABLE_TOGGLE:
                    return commonSettings.OneCloudMigrationEnableToggle.ToString().ToLower();
                case Constants.UPDATE_DONE:
                    return commonSettings.UpdateDone.ToString().ToLower();
                default:
                    return string.Empty;
            }
        }

        private bool UpdateCommonSettingField(string fieldID, CommonSettings commonSettings, SharedData sharedData)
        {
            bool status = false;
            string value = string.Empty;
            if (null != sharedData)
            {
                value = GetValue(sharedData, fieldID);
            }

            // defaultValue is null for keys not in the list, and each case below casts it, so the
            // list and this switch must agree.
            _fieldIDList.TryGetValue(fieldID, out Object defaultValue);

            switch (fieldID)
            {
                case Constants.SERVER_STACK:
                    // Default order: Production, replaced by Staging outside prod, then replaced
                    // by any stored value. Enum.TryParse also writes stack when it fails, leaving
                    // the enum's zero value for text it can't parse.
                    ServerStack stack = (ServerStack)defaultValue;

                    if (!Store.IsProd)
                    {
                        stack = ServerStack.Staging;
                    }

                    if (!String.IsNullOrEmpty(value))
                    {
                        Enum.TryParse(value, out stack);
                    }
                    commonSettings.ServerStack = stack;
                    status = true;
                    break;
                case Constants.COUNTRY_CODE:
                    // An empty or missing stored code falls back to "us".
                    if (String.IsNullOrEmpty(value))
                    {
                        value = (string)defaultValue;
                    }
                    commonSettings.CountryCode = value;
                    status = true;
                    break;
                case Constants.WE_CHAT_STATUS:
                    // ConvertToBool accepts "true" or "True" and the like; anything else,
                    // including "", gives the list default.
                    commonSettings.WeChatStatus = ConvertToBool(value, (bool)defaultValue);
                    status = true;
                    break;
                case Constants.FRIENDS_TOGGLE:
                    commonSettings.FriendsToggle = ConvertToBool(value, (bool)defaultValue);
                    status = true;
                    break;
                case Constants.REWARDS_STATUS:
                    commonSettings.RewardsStatus = ConvertToBool(value, (bool)defaultValue);
                    status = true;
                    break;
                case Constants.NOTIFICATION_SETTINGS:
                    commonSettings.NotificationSettings = ConvertToBool(value, (bool)defaultValue);
                    status = true;
                    break;
                case Constants.GAME_INFORMATION_PRIVACY_TOGGLE:
                    commonSettings.GameInformationPrivacyToggle = ConvertToBool(value, (bool)defaultValue);
                    status = true;
                    break;
                case Constants.IS_OFFENSIVE_GAMER_HANDLE:
                    commonSettings.IsOffensiveGamerHandle = ConvertToBool(value, (bool)defaultValue);
                    status = true;
                    break;
                case Constants.IS_GAME_ACTIVITY_PRIVACY_ON:
                    commonSettings.IsGameActivityPrivacyOn = ConvertToBool(value, (bool)defaultValue);
                    status = true;
                    break;
                case Constants.OGH_VERSION_TOGGLE:
                    commonSettings.OGHVersionToggle = ConvertToBool(value, (bool)defaultValue);
                    status = true;
                    break;
                case Constants.VS_APP_CENTER_LOGGING_TOGGLE:
                    commonSettings.VSAppCenterLoggingToggle = ConvertToBool(value, (bool)defaultValue);
                    status = true;
                    break;
                case Constants.WELVAVEL_WE_CHAT_STATUS:
                    commonSettings.WELVAVELWeChatWebStatus = ConvertToBool(value, (bool)defaultValue);
                    status = true;
                    break;
                case Constants.WELVAVEL_WE_CHAT_WEBVIEW_STATUS:
                    commonSettings.WELVAVELWeChatWebView2Status = ConvertToBool(value, (bool)defaultValue);
                    status = true;
                    break;
                case Constants.UPDATE_DONE:
                    commonSettings.UpdateDone = ConvertToBool(value, (bool)defaultValue);
                    status = true;
                    break;
                case Constants.ONECLOUD_MIGRATION_ENABLE_TOGGLE:
                    commonSettings.OneCloudMigrationEnableToggle = ConvertToBool(value, (bool)defaultValue);
                    status = true;
                    break;
            }

            return status;
        }

        /// <summary>
        /// Rewrites every listed field in one locked pass. It returns true without writing when all
        /// stored values already match, and false after logging on any exception, including a null
        /// commonSettings.
        /// </summary>
        public bool WriteCommonSettings(CommonSettings commonSettings, out bool sharedDataUpdated)
        {
            sharedDataUpdated = false;
            bool success = false;

            try
            {
                _locker.Wait();

                Log.Info(
                    $"{Constants.SETTINGS_CLASS}: " +
                    $"data to write: server stack: {commonSettings.ServerStack}, " +
                    $"country code: {commonSettings.CountryCode}, " +
                    $"wechat: {commonSettings.WeChatStatus}, " +
                    $"friends toggle: {commonSettings.FriendsToggle}, " +
                    $"rewards: {commonSettings.RewardsStatus}, " +
                    $"notifications: {commonSettings.NotificationSettings}, " +
                    $"game activity privacy: {commonSettings.IsGameActivityPrivacyOn}");

                // Uses Read(false) because _locker is already held; a missing file gives null, and
                // a fresh SharedData is started.
                SharedData data = this.Read(false);
                if (data == null)
                {
                    data = new SharedData();
                }
                else
                {
                    bool isSame = true;

                    // Compares decrypted stored values with the string forms from
                    // GetCommonSettingWithFieldID; one difference is enough to rewrite all fields.
                    foreach (var field in _fieldIDList)
                    {
                        isSame &= CompareValue(data, field.Key, GetCommonSettingWithFieldID(field.Key, commonSettings));
                    }

                    if (isSame)
                    {
                        Log.Info($"SessionPublisherStorage: write canceled... data has not changed from stored data.");
                        return true;
                    }
                }

                // Timestamp, version and originator are stored unencrypted, and the timestamp uses
                // the current culture's date format; the originator is what IsSetFromCurrentApp
                // compares when the watcher fires.
                DateTime writeTime = DateTime.UtcNow;
                data.Data[Constants.TIMESTAMP] = writeTime.ToString();
                data.Data[Constants.VERSION] = "1.0";
                data.Data[Constants.ORIGINATOR] = Store.Descriptor.ToString();
                Log.Info($"{Constants.SETTINGS_CLASS} : originator: {Store.Descriptor}");

                // Keys read from the file that aren't in the list are kept, since the map is
                // updated in place.
                foreach (var field in _fieldIDList)
                {
                    data.Data[field.Key] = PrepareDataToWrite(GetCommonSettingWithFieldID(field.Key, commonSettings));
                }

                success = this.Write(data, false);
                if (success) sharedDataUpdated = true;
            }
            catch (Exception e)
            {
                Log.Info($"SettingsPublisherStorage : write settings exception {e.Message}");
            }
            finally
            {
                _locker.Release();
            }
            return success;
        }

        /// <summary>
        /// bool.TryParse ignores case, so "True" and "true" both parse; "yes" or null returns
        /// defaultValue.
        /// </summary>
        private static bool ConvertToBool(string strValue, bool defaultValue)
        {
            if (false == Boolean.TryParse(strValue, out bool value))
                value = defaultValue;
            return value;
        }

        /// <summary>
        /// Raw lookup for the base GetValue; a missing key or null data returns false.
        /// </summary>
        protected override bool TryGetValue(SharedData data, string key, out string value)
        {
            value = string.Empty;
            return data?.Data.TryGetValue(key, out value) ?? false;
        }

        /// <summary>
        /// Called by the base WriteData with a value already passed through PrepareDataToWrite; it
        /// stamps the same plain metadata as WriteCommonSettings before setting the field.
        /// </summary>
        protected override bool UpdateSharedData(string fieldId, string value, SharedData data)
        {
            if (data == null) return false;
            DateTime writeTime = DateTime.UtcNow;
            Log.Info($"{_classNameForLog}: updating field: {fieldId}, originator: {Store.Descriptor}");
            data.Data[Constants.TIMESTAMP] = writeTime.ToString();
            data.Data[Constants.VERSION] = "1.0";
            data.Data[Constants.ORIGINATOR] = Store.Descriptor.ToString();
            data.Data[fieldId] = value;
            return true;
        }
    }
}
