/*
 * Loads a JSON notification configuration into a static JObject shared by the whole process. It
 * prefers a copy cached in the settings registry under CONFIG_KEY and downloads from the config
 * service only when that copy is missing or empty. GetConfig performs the load under a one-slot
 * semaphore, and GetConfigAsync does the download and saves a successful result back to the
 * registry. The typed getters read top-level keys from the JObject and start a load when none is
 * held. DownloadNotificationConfigAndAudioFile refreshes the config, then replaces the custom
 * notification sound when the audio version changes. It restores the previous sound file if the
 * download fails or the new file's hash doesn't match. Two counters are also stored as strings in
 * the same settings store.
 */
using IXVEVO.Omen.Core.Common.ConsentManager;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NotificationCommonLib.Models;
using NotificationCommonLib.Repository;
using NotificationCommonLib.Utilities;
using NotificationCommonLib.Utility;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace NotificationCommonLib
{
    public class NotificationConfigAccess
    {
        /// <summary>
        /// Base name of the config file; GetConfigFileName appends a stack-specific suffix.
        /// </summary>
        internal const string NOTIFICATION_CONFIG_FILE_NAME = "omengh-notification-config-1.0";
        private const string CONFIG_KEY = "NotificationConfigDetails";
        /// <summary>
        /// The request endpoint is this base, then a '/', then the result of GetConfigFileName().
        /// </summary>
        internal const string CONFIG_SERVICE_URL = "https://content.notifications.example/config";
        /// <summary>
        /// These constants are top-level keys read from the downloaded config JSON.
        /// </summary>
        internal const string AUDIO_FILE_VERSION = "AUDIO_FILE_VERSION";
        internal const string DURATION_AFTER_WELCOME_NOTIFICATION_SEC = "DURATION_AFTER_WELCOME_NOTIFICATION_SEC";
        internal const string DURATION_BETWEEN_TWO_NOTIFICATIONS_SEC = "DURATION_BETWEEN_TWO_NOTIFICATIONS_SEC";
        internal const string NOTIFICATION_CONTENT_REFESH_SEC = "NOTIFICATION_CONTENT_REFESH_SEC";
        internal const string AUDIO_FILE_PATH = "AUDIO_FILE_PATH";
        internal const string AUDIO_FILE_HASH = "AUDIO_FILE_HASH";
        /// <summary>
        /// Names of settings-store values, not keys in the config JSON.
        /// </summary>
        public const string NEWLY_ADDED_IMAGE_COUNT_KEY = "NewlyAddedImageCountKey";
        public const string NEWLY_ADDED_WALLPAPER_TIME_STAMP_KEY = "NewlyAddedWallpaperTimestampKey";
        /// <summary>
        /// Stays null until a load succeeds. GetConfig writes it under the semaphore, but
        /// GetOldValueWithoutConfigDownload writes it without taking the lock.
        /// </summary>
        private static JObject ConfigFile;
        public static JObject NotificationConfigFile
        {
            get { return ConfigFile; }
        }

        /// <summary>
        /// Holds only the last value read or written; the property getter always re-reads the
        /// settings store.
        /// </summary>
        private static int _newlyAddedImageCountKey = 0;
        private static long _newlyAddedWallpaperTimestampKey = 0;
        public static int NewlyAddedImageCountKey
        {
            get
            {
                // A missing or non-numeric value makes TryParse fail and store 0. For example, an
                // absent key gives "" from ReadValueFromRegistry and the property returns 0.
                Int32.TryParse(ReadValueFromRegistry(NEWLY_ADDED_IMAGE_COUNT_KEY), out _newlyAddedImageCountKey);
                return _newlyAddedImageCountKey;
            }
            set
            {
                // The interpolation turns the number into plain text, so 5 is stored as "5". The
                // field is updated whether or not the store write succeeded.
                WriteStringValueToRegistry(NEWLY_ADDED_IMAGE_COUNT_KEY, String.Format($"{value}"));
                _newlyAddedImageCountKey = value;

            }

        }

        public static long NewlyAddedWallpaperTimestampKey
        {
            get
            {
                string valueFromRegistry = ReadValueFromRegistry(NEWLY_ADDED_WALLPAPER_TIME_STAMP_KEY);
                // Same fallback as the count: an absent or unparsable value yields 0.
                long.TryParse(valueFromRegistry, out _newlyAddedWallpaperTimestampKey);
                return _newlyAddedWallpaperTimestampKey;
            }
            set
            {
                WriteStringValueToRegistry(NEWLY_ADDED_WALLPAPER_TIME_STAMP_KEY, String.Format($"{value}"));
                _newlyAddedWallpaperTimestampKey = value;

            }

        }

        /// <summary>
        /// Every member is static; the protected constructor means the type can only be
        /// instantiated through a derived class.
        /// </summary>
        protected NotificationConfigAccess()
        {
        }

        static void WriteStringValueToRegistry(string keyName, string value)
        {
            OmenCommandCenterRegistry.TrySetValueToSettings(keyName, value);
        }

        static string ReadValueFromRegistry(string keyName)
        {
            // A missing value becomes an empty string rather than null, which the numeric getters
            // parse as a failure and turn into 0.
            if (!OmenCommandCenterRegistry.TryGetValueFromSettings<string>(keyName, out var data))
            {
                return string.Empty;
            }

            return data;
        }

        
        static string GetConfigFileName()
        {
            OCCCommonStore store = new OCCCommonStore();
            string filename = NOTIFICATION_CONFIG_FILE_NAME;
            // Dev yields "omengh-notification-config-1.0-dev", Staging yields "...-stg", and any
            // other stack keeps the base name unchanged.
            switch (store.CurrentStack)
            {
                case ServerStack.Dev:
                    filename += "-dev";
                    break;
                case ServerStack.Staging:
                    filename += "-stg";
                    break;
            }
            return filename;
        }

        /// <summary>
        /// Forces a fresh download of the config and falls back to the previously cached registry
        /// copy when the download yields nothing.
        /// </summary>
        public async static Task DownloadNotificationConfigAndResetInRegistry()
        {
            // The success result is ignored. If nothing was cached, previousData is null and the
            // restore step below is skipped.
            OmenCommandCenterRegistry.TryGetValueFromSettings<string>(CONFIG_KEY, out string previousData);
            // Clearing the cached text makes the next GetConfig fail its IsNullOrEmpty check and
            // take the download branch.
            OmenCommandCenterRegistry.TrySetValueToSettings(CONFIG_KEY, string.Empty);
            OMENEventSource.Log.Info("Reset notification config in registry");
            await GetConfig(true);
            // ConfigFile is null here when the forced download failed. The second GetConfig then
            // finds the restored text and parses it instead of downloading.
            if (ConfigFile is null && !string.IsNullOrEmpty(previousData))
            {
                // The download gave no config, so the previous registry copy is put back and loaded.
                OmenCommandCenterRegistry.TrySetValueToSettings(CONFIG_KEY, previousData);
                await GetConfig(true);
            }
        }

        /// <summary>
        /// Loads ConfigFile. Without reset, it does nothing once a config is already held.
        /// </summary>
        private async static Task GetConfig(bool reset = false)
        {
            try
            {
                // Only one load runs at a time. The body is synchronous and blocks on the download
                // while holding the lock.
                await IXVEVO.Omen.Core.Utilities.SemaphoreSlimExtensions.RunFuncWithLockAsync(_semaphores, () =>
                {
                    // A caller that waited on the lock without reset skips reloading once an
                    // earlier caller has set ConfigFile.
                    if (ConfigFile is null || reset)
                    {
                        try
                        {
                            // The registry copy wins over the network: any non-empty cached text
                            // is parsed and no download happens.
                            if (OmenCommandCenterRegistry.TryGetValueFromSettings<string>(CONFIG_KEY, out string data) && !string.IsNullOrEmpty(data))
                            {
                                // Malformed JSON makes Parse throw before the assignment, so the
                                // catch below logs it and ConfigFile keeps its previous value.
                                ConfigFile = JObject.Parse(data);
                            }
                            else
                            {
                                OMENEventSource.Log.Info("Notification Config download started");
                                // GetConfigAsync completes synchronously, so GetResult returns
                                // once the HTTP call has finished. A failed download assigns null
                                // here.
                                ConfigFile = GetConfigAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                            }
                            // Runs even when the download failed and ConfigFile is null; how that
                            // is handled is up to UpdateBlackListedCategoriesAsync.
                            NotificationHelper.UpdateBlackListedCategoriesAsync(ConfigFile).ConfigureAwait(false).GetAwaiter().GetResult();
                        }
                        catch (Exception ex)
                        {
                            // Catches load and parse failures inside the lock. The outer catch
                            // only sees failures from the locking call itself.
                            OMENEventSource.Log.Error("Failed to download Notification config file. Exception: $" + ex.Message);
                        }
                    }
                    return Task.FromResult(true);
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("Failed to download Notification config file. Exception: $" + ex.Message);
                // Only failures caught by the outer handler are also reported as an App Center
                // event; inner load failures are just logged.
                IXVEVO.Omen.Core.Common.VSAppCenterLogger.Instance?.SendEvent("RpcCallEvent", "GetConfig: Failed to download notification config file. Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns a completed task with the config, or null when offline, when the status isn't
        /// OK, or when an exception occurs.
        /// </summary>
        private static Task<JObject> GetConfigAsync()
        {
            JObject data = null;
            Stopwatch stopWatch = new Stopwatch();
            try
            {
                if (Networking.IsInternetAvailable)
                {
                    var httpRequestBuilder = new HttpRequestBuilder()
                    {
                        Endpoint = $"{CONFIG_SERVICE_URL}/{GetConfigFileName()}"
                    };
                    OMENEventSource.Log.Info("Notification Config download URL : " + httpRequestBuilder.Endpoint);

                    stopWatch.Start();
                    JObject downloaded = HttpRequestHelper.DownloadType<JObject>(httpRequestBuilder, out HttpStatusCode responseCode);
                    stopWatch.Stop();
                    OMENEventSource.Log.Info("Notification Config download call complete with status code : " + responseCode.ToString());
                    OMENEventSource.Log.Info("Notification Config download call time elapsed : " + stopWatch.ElapsedMilliseconds.ToString());

                    // Any status other than OK discards the downloaded body and leaves the result
                    // null.
                    if (responseCode == HttpStatusCode.OK)
                    {
                        data = downloaded;
                        OMENEventSource.Log.Info("Notification Config download complete");
                        // Caching the JSON text lets later loads use the registry branch of
                        // GetConfig without another download.
                        OmenCommandCenterRegistry.TrySetValueToSettings(CONFIG_KEY, data.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("Failed to get notification config. Exception: $" + ex.Message);
            }
            return Task.FromResult(data);
        }


        /// <summary>
        /// Refreshes the config, then updates the sound file only when it is missing or the
        /// configured audio version changed.
        /// </summary>
        public async static Task DownloadNotificationConfigAndAudioFile()
        {
            // The old version is read from the held config or registry copy before the refresh.
            // Convert.ToInt32 turns a missing (null) version into 0 and throws on non-numeric
            // text, which is not caught here.
            int oldAudioFileVersion = Convert.ToInt32(GetOldAudioFileVersion());
            await DownloadNotificationConfigAndResetInRegistry();
            // Read after the refresh. If the key is missing both before and after, both versions
            // are 0, so an existing file is not replaced.
            int currentAudioFileVersion = Convert.ToInt32(GetAudioFileVersion());

            // When no sound file exists, it is downloaded regardless of version and without a hash
            // check.
            if (IsAudioFileExists())
            {
                if (oldAudioFileVersion != currentAudioFileVersion)
                {
                    // The current file is copied into memory before deletion so it can be restored
                    // if the new download fails.
                    FileStream oldFileStream = new FileStream(NotificationCustomSound.audioFilePath, FileMode.Open);
                    MemoryStream oldFileMemoryStream = new MemoryStream();
                    oldFileStream.CopyTo(oldFileMemoryStream);
                    oldFileStream.Dispose();

                    File.Delete(NotificationCustomSound.audioFilePath);
                    // On success the new file is checked against the configured hash; on failure
                    // the old bytes are written back.
                    if (await DownloadAudioFile())
                    {
                        ValidateAudioFile(oldFileMemoryStream);
                    }
                    else
                    {
                        using (FileStream fileStream = File.Create(NotificationCustomSound.audioFilePath))
                        {
                            // WriteTo writes the whole buffer regardless of the stream's position,
                            // which is at the end after CopyTo.
                            oldFileMemoryStream.WriteTo(fileStream);
                        }
                    }
                    oldFileMemoryStream.Dispose();
                }
            }
            else
            {
                await DownloadAudioFile();
            }
        }


        /// <summary>
        /// Returns true only when the download returned OK. Being offline, a non-OK status or an
        /// exception all give false.
        /// </summary>
        public async static Task<bool> DownloadAudioFile()
        {
            bool isSuccess = false;
            try
            {
                Stopwatch stopWatch = new Stopwatch();
                if (Networking.IsInternetAvailable)
                {
                    var httpRequestBuilder = new HttpRequestBuilder()
                    {
                        Endpoint = GetAudioFilePath()
                    };

                    OMENEventSource.Log.Info("Audio file download URL : " + httpRequestBuilder.Endpoint);
                    // The target directory is created first so the download can write the file.
                    if (!Directory.Exists(NotificationCustomSound.audioFileDirPath))
                    {
                        Directory.CreateDirectory(NotificationCustomSound.audioFileDirPath);
                    }
                    stopWatch.Start();
                    // The endpoint is the config's AUDIO_FILE_PATH value, which can trigger a
                    // config load through GetValue.
                    HttpStatusCode httpStatusCode = await HttpRequestHelper.DownloadSingleFileToDisk(httpRequestBuilder, NotificationCustomSound.audioFilePath);
                    isSuccess = httpStatusCode == HttpStatusCode.OK;
                    stopWatch.Stop();
                    OMENEventSource.Log.Info("Audio file download call complete with status code : " + httpStatusCode.ToString());
                    OMENEventSource.Log.Info("Audio file download call time elapsed : " + stopWatch.ElapsedMilliseconds.ToString());

                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
                OMENEventSource.Log.Error("Failed to get audio file. Exception: $" + ex.Message);
            }
            return isSuccess;
        }

        /// <summary>
        /// Keeps the new sound file only if its hash matches AUDIO_FILE_HASH; otherwise the
        /// previous bytes from oldFileMemoryStream are restored.
        /// </summary>
        public static void ValidateAudioFile(MemoryStream oldFileMemoryStream)
        {
            try
            {
                FileStream fileStream = File.OpenRead(NotificationCustomSound.audioFilePath);
                string hashValueOfNewFile = NotificationUtilities.GetHash(fileStream);
                MemoryStream newFileMemoryStream = new MemoryStream();
                fileStream.CopyTo(newFileMemoryStream);
                fileStream.Dispose();

                // The comparison ignores case, so upper- and lower-case hex digests match. If the
                // config has no hash, calling Equals on null throws, the catch logs it and the new
                // file is kept.
                if (!GetAudioFileHash().Equals(hashValueOfNewFile, StringComparison.OrdinalIgnoreCase))
                {
                    // On a mismatch the new file is replaced with the old bytes.
                    File.Delete(NotificationCustomSound.audioFilePath);
                    using (FileStream file = File.Create(NotificationCustomSound.audioFilePath))
                    {
                        oldFileMemoryStream.WriteTo(file);
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("Failed to validate audio file. Exception: $" + ex.Message);
            }
        }

        /// <summary>
        /// Reads a top-level config key converted to T. Returns false with default(T) when the
        /// config or key is absent or conversion fails.
        /// </summary>
        static bool GetValue<T>(string key, out T value)
        {
            value = default;
            try
            {
                if (ConfigFile is null)
                {
                    // The returned task isn't awaited, so the check below sees a config only if
                    // the load has already finished by the time this call returns.
                    GetConfig(true);
                }

                if (!(ConfigFile is null) && ConfigFile.TryGetValue(key, out JToken internalvalue))
                {
                    if (internalvalue is null)
                    {
                        return false;
                    }
                    // A value that can't be converted to T throws; the catch then returns false
                    // and leaves value at default.
                    value = internalvalue.ToObject<T>();
                    return true;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("Failed to download notification config file. Exception: $" + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Like GetValue, but never downloads: it falls back only to the registry copy and takes no
        /// lock.
        /// </summary>
        static bool GetOldValueWithoutConfigDownload<T>(string key, out T value)
        {
            value = default;
            try
            {
                if (ConfigFile is null)
                {
                    if (OmenCommandCenterRegistry.TryGetValueFromSettings(CONFIG_KEY, out string data) && !string.IsNullOrEmpty(data))
                    {
                        ConfigFile = JObject.Parse(data);
                    }
                }
                if (!(ConfigFile is null) && ConfigFile.TryGetValue(key, out JToken internalvalue))
                {
                    if (internalvalue is null)
                    {
                        return false;
                    }
                    value = internalvalue.ToObject<T>();
                    return true;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("Failed to retrive old value from notification config file. Exception: $" + ex.Message);
            }
            return false;
        }

        static bool RetrieveConfigValue<T>(string key, out T value)
        {
            return GetValue(key, out value);
        }

       

       
        /// <summary>
        /// Returns null when the key is absent or the config couldn't be loaded.
        /// </summary>
        public static string GetAudioFileVersion()
        {
            RetrieveConfigValue(AUDIO_FILE_VERSION, out string value);
            return value;
        }

        /// <summary>
        /// Used to capture the version held before a refresh, so it must not trigger a download
        /// itself.
        /// </summary>
        public static string GetOldAudioFileVersion()
        {
            GetOldValueWithoutConfigDownload(AUDIO_FILE_VERSION, out string value);
            return value;
        }

        public static string GetAudioFilePath()
        {
            RetrieveConfigValue(AUDIO_FILE_PATH, out string value);
            return value;
        }
        public static string GetAudioFileHash()
        {
            RetrieveConfigValue(AUDIO_FILE_HASH, out string value);
            return value;
        }

        public static bool IsAudioFileExists()
        {
            return File.Exists(NotificationCustomSound.audioFilePath);
        }


        /// <summary>
        /// The long-valued getters return 0 when the key is missing, because default(long) is kept
        /// on failure.
        /// </summary>
        public static long GetBlockDurationPostWelcomeNotification()
        {
            RetrieveConfigValue(DURATION_AFTER_WELCOME_NOTIFICATION_SEC, out long value);
            return value;
        }

        public static long GetDurationBetweenTwoNotification()
        {
            RetrieveConfigValue(DURATION_BETWEEN_TWO_NOTIFICATIONS_SEC, out long value);
            return value;
        }

        public static long GetNotificationContentRefreshDuration()
        {
            RetrieveConfigValue(NOTIFICATION_CONTENT_REFESH_SEC, out long value);
            return value;
        }
        /// <summary>
        /// A single slot, so GetConfig loads are serialised. Static initialisation completes before
        /// any static method of the class runs, so the semaphore exists before GetConfig uses it.
        /// </summary>
        static readonly SemaphoreSlim _semaphores = new SemaphoreSlim(1);
    }
}
