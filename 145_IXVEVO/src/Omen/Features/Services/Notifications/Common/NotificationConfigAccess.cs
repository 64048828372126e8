/*
 * Loads a JSON notification configuration and caches it in a static JObject. A copy saved in the
 * settings store under CONFIG_KEY is preferred. Without one, the file is downloaded from the
 * config service, named per server stack, and a successful download is saved back to settings.
 * Public getters read single keys from the cached object, trigger a load when it is absent, and
 * fall back to the type's default when a key is missing or cannot be converted. A semaphore
 * serializes loads, and two further counters are kept directly in the settings store.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common
{
    using IXVEVO.Omen.Core.Model.Device;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Core.Utilities.Settings;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.Utilities;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Diagnostics;
    public static class NotificationConfigAccess
    {
        #region CONSTANTS
        /// <summary>
        /// Base file name; GetConfigFileName adds a stack suffix for non-production stacks.
        /// </summary>
        internal const string NOTIFICATION_CONFIG_FILE_NAME = "omengh-notification-config-1.0";
        private const string CONFIG_KEY = "NotificationConfigDetails";
        internal const string CONFIG_SERVICE_URL = "https://settings.example/config";

        #region KEYS

        internal const string AUDIO_FILE_VERSION = nameof(AUDIO_FILE_VERSION);
        internal const string DURATION_AFTER_WELCOME_NOTIFICATION_SEC = nameof(DURATION_AFTER_WELCOME_NOTIFICATION_SEC);
        internal const string DURATION_BETWEEN_TWO_NOTIFICATIONS_SEC = nameof(DURATION_BETWEEN_TWO_NOTIFICATIONS_SEC);
        internal const string NOTIFICATION_CONTENT_REFESH_SEC = nameof(NOTIFICATION_CONTENT_REFESH_SEC);
        internal const string AUDIO_FILE_PATH = nameof(AUDIO_FILE_PATH);
        internal const string AUDIO_FILE_HASH = nameof(AUDIO_FILE_HASH);
        /// <summary>
        /// nameof yields the property name, so the settings key is the literal text
        /// "NewlyAddedImageCountKey"; the timestamp key works the same way.
        /// </summary>
        public const string NEWLY_ADDED_IMAGE_COUNT_KEY = nameof(NewlyAddedImageCountKey);
        public const string NEWLY_ADDED_WALLPAPER_TIME_STAMP_KEY = nameof(NewlyAddedWallpaperTimestampKey);
        /// <summary>
        /// Last value read or written; every property get overwrites it from settings.
        /// </summary>
        private static int _newlyAddedImageCountKey = 0;
        private static long _newlyAddedWallpaperTimestampKey = 0;
        #endregion
        #endregion

        #region STATIC VARIABLE
        /// <summary>
        /// Shared by all readers. It is null until a load succeeds and may be set back to null by a
        /// failed forced reload.
        /// </summary>
        private static JObject ConfigFile;
        /// <summary>
        /// A single permit, so only one load runs at a time.
        /// </summary>
        private static readonly SemaphoreSlim Semaphores = new SemaphoreSlim(1);

        public static JObject NotificationConfigFile
        {
            get
            {
                return ConfigFile;
            }   
        }
        public static int NewlyAddedImageCountKey 
        { 
            get
            {
                // A missing setting reads as an empty string, so TryParse fails and the result is
                // 0. The same applies to any non-numeric stored text.
                int.TryParse(ReadValueFromRegistry(NEWLY_ADDED_IMAGE_COUNT_KEY), out _newlyAddedImageCountKey);
                return _newlyAddedImageCountKey;
            }
            set
            {
                // Written to settings as decimal text before the cached field is updated, so the
                // next get reads back the same value.
                WriteStringValueToRegistry(NEWLY_ADDED_IMAGE_COUNT_KEY, $"{value}");
                _newlyAddedImageCountKey = value;
            }
        }

        public static long NewlyAddedWallpaperTimestampKey
        {
            get
            {
                // Same parse rule as the image count: a missing or unparsable value gives 0.
                long.TryParse(ReadValueFromRegistry(NEWLY_ADDED_WALLPAPER_TIME_STAMP_KEY), out _newlyAddedWallpaperTimestampKey);
                return _newlyAddedWallpaperTimestampKey;
            }
            set
            {
                WriteStringValueToRegistry(NEWLY_ADDED_WALLPAPER_TIME_STAMP_KEY, $"{value}");
                _newlyAddedWallpaperTimestampKey = value;
            }
        }

        /// <summary>
        /// Forces a fresh download while keeping a fallback, using the settings copy to steer
        /// GetConfig.
        /// </summary>
        public static async Task DownloadNotificationConfigAndResetInRegistry()
        {
            OmenCommandCenterSettingsProvider.TryGetValueFromSettings(CONFIG_KEY, out string previousConfigFile);
            // Clearing the stored copy makes GetConfig skip its settings branch and download
            // instead.
            OmenCommandCenterSettingsProvider.TrySetValueToSettings(CONFIG_KEY, string.Empty);
            OMENEventSource.Log.Info("Reset notification config in registry");
            await GetConfig(true);
            // A download that fails leaves nothing stored. Without a previous copy the setting
            // stays empty and ConfigFile stays null.
            if (ConfigFile == null && !string.IsNullOrEmpty(previousConfigFile))
            {
                // The download gave no config, so the previous local copy is put back and loaded.
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(CONFIG_KEY, previousConfigFile);
                await GetConfig(true);
            }
        }

        #endregion

        #region PRIVATE
        /// <summary>
        /// reset forces a reload even when a config is already cached. Without it, an existing
        /// ConfigFile is kept as is.
        /// </summary>
        private static async Task GetConfig(bool reset = false)
        {
            try
            {
                await Semaphores.RunFuncWithLockAsync( async () =>
                {
                    if (ConfigFile == null || reset)
                    {
                        try
                        {
                            // A non-empty settings copy wins over the network, so after the first
                            // successful download later loads read settings until the copy is
                            // cleared.
                            if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(CONFIG_KEY, out string configFile)
                                && !string.IsNullOrEmpty(configFile))
                            {
                                ConfigFile = JObject.Parse(configFile);
                            }
                            else
                            {
                                OMENEventSource.Log.Info("Notification Config download started");
                                ConfigFile = await GetConfigAsync().ConfigureAwait(false);
                            }

                            // This runs after every load attempt inside the lock, even when
                            // ConfigFile ended up null.
                            await NotificationHelper.UpdateBlackListedCategoriesAsync(ConfigFile);
                        }
                        catch (Exception ex)
                        {
                            OMENEventSource.Log.Error($"Failed to download Notification config file. Exception: ${ex.Message}");
                        }
                    }

                    return Task.FromResult(true);
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Failures from the lock wrapper itself are also sent as an App Center event;
                // inner load failures are only logged.
                OMENEventSource.Log.Error($"Failed to download Notification config file. Exception: ${ex.Message}");
                VSAppCenterLogger.Instance?.SendEvent("RpcCallEvent", $"GetConfig: Failed to download notification config file. Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Runs synchronously despite returning a Task. The result is already complete and holds
        /// null on any failure.
        /// </summary>
        private static Task<JObject> GetConfigAsync()
        {
            JObject configFile = null;
            Stopwatch _stopwatch = new Stopwatch();
            try
            {
                // With no Internet connection no request is made and null is returned.
                if (Networking.IsInternetAvailable)
                {
                    // On the staging stack, for example, this becomes CONFIG_SERVICE_URL +
                    // "/omengh-notification-config-1.0-stg".
                    string downloadUrl = $"{CONFIG_SERVICE_URL}/{GetConfigFileName()}";
                    OMENEventSource.Log.Info("Notification Config download URL : " + downloadUrl);

                    _stopwatch.Start();
                    // The stopwatch brackets only this request, and its elapsed milliseconds are
                    // logged.
                    var result = HttpRequestHelper.DownloadType<JObject>(new HttpRequestBuilder { Endpoint = downloadUrl }, out HttpStatusCode resultLoad);
                    _stopwatch.Stop();
                    OMENEventSource.Log.Info("Notification Config download call complete with status code : " + resultLoad);
                    OMENEventSource.Log.Info("Notification Config download call time elapsed : " + _stopwatch.ElapsedMilliseconds.ToString());

                    // Only HTTP 200 is accepted; any other status leaves the result null and
                    // stores nothing.
                    if (resultLoad == HttpStatusCode.OK)
                    {
                        configFile = result;
                        OMENEventSource.Log.Info("Notification Config download complete");
                        // The downloaded JSON is stored as text so later loads can parse it from
                        // settings without the network.
                        OmenCommandCenterSettingsProvider.TrySetValueToSettings(CONFIG_KEY, configFile.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"Failed to get notification config. Exception: ${ex.Message}");
            }

            return Task.FromResult(configFile);
        }

        /// <summary>
        /// Identical to calling DownloadNotificationConfigAndResetInRegistry.
        /// </summary>
        public static async Task DownloadNotificationConfig()
        {
            await DownloadNotificationConfigAndResetInRegistry();
        }

        /// <summary>
        /// Value is retrieved from the local config file.
        /// If the config file is not loaded, it is downloaded from server.
        /// </summary>
        /// <param name="key">Key to be searched into the local config file.</param>
        /// <param name="value">value of the key to be returned</param>
        private static bool GetValue<T>(string key, out T value)
        {
            // Set first so every failing path, including a missing key or a conversion exception,
            // returns false with default(T).
            value = default(T);

            try
            {
                // if not found download the config file
                if (ConfigFile == null)
                {
                    // The load is started without awaiting, and ConfigFile is checked as soon as
                    // the call returns.
                    GetConfig(true);
                }

                if (ConfigFile != null && ConfigFile.TryGetValue(key, out JToken jToken) )
                {
                    if ( jToken != null)
                    {
                        // The token is converted to T. A conversion failure throws into the catch
                        // below, so the getter sees false and default(T).
                        value = jToken.ToObject<T>();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"Failed to download notification config file. Exception: ${ex.Message}");
            }
            return false;
        }

        /// <summary>
        /// This function search for old values in the ConfigFile but doesn't force download.
        /// </summary>
        private static bool GetOldValueWithoutConfigDownload<T>(string key, out T value)
        {
            value = default(T);

            try
            {
                // This loads only from the stored settings copy and only when nothing is cached. A
                // download is never started, and the lock is not taken.
                if (ConfigFile == null && OmenCommandCenterSettingsProvider.TryGetValueFromSettings(CONFIG_KEY, out string configFile) && !string.IsNullOrEmpty(configFile))
                    ConfigFile = JObject.Parse(configFile);

                if (ConfigFile != null && ConfigFile.TryGetValue(key, out JToken jToken))
                {
                    if (jToken != null)
                    {
                        value = jToken.ToObject<T>();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"Failed to retrive old value from notification config file. Exception: ${ex.Message}");
            }
            return false;
        }

        /// <summary>
        /// Get the config value from the notification config file.
        /// </summary>
        private static bool RetrieveConfigValue<T>(string key, out T value)
        {
            // Forwards to GetValue, so reads through here can start a forced load.
            return GetValue(key, out value);
        }

        private static string GetConfigFileName()
        {
            var _commonStore = new OCCCommonStore();

            var filename = NOTIFICATION_CONFIG_FILE_NAME;
            // Dev adds "-dev" and Staging adds "-stg"; every other stack uses the base name
            // unchanged.
            switch (_commonStore.CurrentStack)
            {
                case ServerStack.Dev: //dev 
                    filename = filename + "-dev";
                    break;
                case ServerStack.Staging: //staging
                    filename = filename + "-stg";
                    break;
                default: //prod
                         // nothing to be added.
                    break;
            }
            return filename;
        }

        private static void WriteStringValueToRegistry(string keyName, string value)
        {
            OmenCommandCenterSettingsProvider.TrySetValueToSettings(keyName, value);
        }

        /// <summary>
        /// Returns an empty string when the key is absent, which the numeric properties parse as 0.
        /// </summary>
        private static string ReadValueFromRegistry(string keyName)
        {
            return OmenCommandCenterSettingsProvider.TryGetValueFromSettings(keyName, out string keyValue) ? keyValue : string.Empty;
        }
        #endregion

        public static string GetAudioFileVersion()
        {
            // Yields null when the key is missing, since the out value defaults for a string; the
            // path and hash getters behave the same.
            RetrieveConfigValue<string>(AUDIO_FILE_VERSION, out string AudioId);
            return AudioId;
        }

        public static string GetOldAudioFileVersion()
        {
            // Reads the cached or stored config only, so it can return the version from before a
            // forced download without starting one.
            GetOldValueWithoutConfigDownload<string>(AUDIO_FILE_VERSION, out string AudioId);
            return AudioId;
        }

        public static string GetAudioFilePath()
        {
            RetrieveConfigValue<string>(AUDIO_FILE_PATH, out string audioPath);
            return audioPath;
        }

        public static string GetAudioFileHash()
        {
            RetrieveConfigValue<string>(AUDIO_FILE_HASH, out string audioHash);
            return audioHash;
        }

        /// <summary>
        /// These numeric getters return the raw configured number, or 0 when the key is missing or
        /// not convertible to long.
        /// </summary>
        public static long GetBlockDurationPostWelcomeNotification()
        {
            RetrieveConfigValue<long>(DURATION_AFTER_WELCOME_NOTIFICATION_SEC, out long blockDuration);
            return blockDuration;
        }

        public static long GetDurationBetweenTwoNotification()
        {
            RetrieveConfigValue<long>(DURATION_BETWEEN_TWO_NOTIFICATIONS_SEC, out long durationBetweenTwoNotifications);
            return durationBetweenTwoNotifications;
        }

        public static long GetNotificationContentRefreshDuration()
        {
            RetrieveConfigValue<long>(NOTIFICATION_CONTENT_REFESH_SEC, out long refreshDurationSec);
            return refreshDurationSec;
        }
    }

}
