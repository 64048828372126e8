/*
 * Supplies the app's remote configuration through a background value cache registered under
 * "GetConfigEvent". The constructor picks a config file name and login server stack from the
 * current stack. It also subscribes to session-token and settings changes and installs
 * RequestNewValue as the refresh callback. RequestNewValue downloads the file over HTTPS, saves it
 * through AutoLaunchConfig, and caches it for a day. It then raises a config-loaded event with the
 * parsed JSON, and asks the cache to retry in an hour when offline or on failure. GetConfigAsync
 * reads the cached string and returns it as a JObject, or null.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.Utilities;
using Newtonsoft.Json.Linq;
using HttpRequestBuilder = IXVEVO.Omen.Core.Utilities.HttpRequestBuilder;
using HttpRequestHelper = IXVEVO.Omen.Core.Utilities.HttpRequestHelper;
using Networking = IXVEVO.Omen.Core.Utilities.Networking;

namespace IXVEVO.Omen.Application.Background.App
{
    internal sealed class BackgroundConfigSource : BackgroundValueCache, IConfigSource
    {
        private const string HTTPS_CONFIG_URL = "https://content.cdn.example/config";
        private readonly string _configFileName;
        private readonly IOCCCommonStore _occCommonStore;
        private readonly CommonStore _unifiedLoginStore = new CommonStore();

        /// <summary>
        /// One unit: used as hours for retry delays and as days for the lifetime of a cached
        /// config.
        /// </summary>
        private static double ConfigRequestTime => 1;

        /// <summary>
        /// Shared between the download task and the follow-up task, which both log its elapsed
        /// time.
        /// </summary>
        private readonly Stopwatch _stopwatch = new Stopwatch();

        internal BackgroundConfigSource(IOCCCommonStore occCommonStore) : base("GetConfigEvent", true, true)
        {
            _occCommonStore = occCommonStore;

            // Dev and Staging get their own file names and login stacks. Any other stack value
            // falls to the production file.
            switch (_occCommonStore.CurrentStack)
            {
                case IXVEVO.Omen.Core.Utilities.ServerStack.Dev:
                    _configFileName = "omencc-config-4.0-dev";
                    _unifiedLoginStore.CurrentServerStack = IXVEVO.UnifiedLogin.Utilities.ServerStack.Dev;
                    break;

                case IXVEVO.Omen.Core.Utilities.ServerStack.Staging:
                    _configFileName = "omencc-config-4.0-stg";
                    _unifiedLoginStore.CurrentServerStack = IXVEVO.UnifiedLogin.Utilities.ServerStack.Staging;
                    break;
                default:
                    _configFileName = "omencc-config-4.0";
                    _unifiedLoginStore.CurrentServerStack = IXVEVO.UnifiedLogin.Utilities.ServerStack.Production;
                    break;
            }

            var commonStore = new CommonStore
            {
                IsProd = true
            };

            // Logging and required store settings are set up before the change handlers are
            // registered.
            UnifiedBackgroundLogger.SetupLog();
            AppSettingsHelper.CheckSetRequiredStoreSettings();

            SessionPublisherStorage.Instance.RegisterContentChangedEvent(OnSessionTokenChange);
            CommonSettingsPublisherStorage.Instance.RegisterContentChangedEvent(OnSettingsChange);

            // Assigned rather than added, so this is the only refresh callback on this instance.
            OnRequestNewValue = RequestNewValue;
        }

        /// <summary>
        /// Parses the string again and raises the loaded event with the JObject. A non-JSON string
        /// makes JObject.Parse throw.
        /// </summary>
        private void RaiseConfigLoadedEvent(string config)
        {
            CustomEventHandler customEventHandler = new CustomEventHandler();
            customEventHandler.RaiseEvent(JObject.Parse(config));
        }

        /// <summary>
        /// Does all its work synchronously and returns an already completed task.
        /// </summary>
        private Task RequestNewValue()
        {
            try
            {
                this.LogInfo("START", nameof(RequestNewValue));

                if (Networking.IsInternetAvailable)
                {
                    const string configFilePath = HTTPS_CONFIG_URL + "/";
                    string cachedValue = null;

                    // The endpoint is the base URL, a slash and the stack-specific file name.
                    HttpRequestBuilder httpRequestBuilder = new HttpRequestBuilder { Endpoint = configFilePath + _configFileName };

                    var downloadedTask = Task.Run(() =>
                    {
                        this.LogInfo("STARTING DOWNLOAD", nameof(RequestNewValue));
                        _stopwatch.Restart();
                        string configFile = HttpRequestHelper.DownloadType<string>(httpRequestBuilder);
                        _stopwatch.Stop();
                        this.LogInfo("Handled request for GetConfigEvent in " + _stopwatch.ElapsedMilliseconds,
                            nameof(RequestNewValue));
                        // cachedValue is set only when the body is non-blank and parses. A body
                        // that fails to parse throws out of the task, resurfaces from Wait and
                        // lands in the catch block below.
                        if (!string.IsNullOrWhiteSpace(configFile) && JObject.Parse(configFile) != null)
                        {
                            this.LogInfo("START: Saving Config Data", nameof(RequestNewValue));
                            AutoLaunchConfig.SaveData(configFile);
                            cachedValue = configFile;
                            this.LogInfo("END: Saving Config Data", nameof(RequestNewValue));
                        }
                        else
                        {
                            this.LogError("Downloaded config is null, empty, or not parsable", nameof(RequestNewValue));
                        }
                        return configFile;
                    });

                    this.LogInfo("Waiting for first config download to complete", nameof(RequestNewValue));
                    // Blocks the caller until the download finishes, so the task is complete for
                    // everything after this line.
                    downloadedTask.Wait();
                    this.LogInfo("Config download completed", nameof(RequestNewValue));

                    if (string.IsNullOrEmpty(cachedValue))
                    {
                        this.LogInfo("START: Cached Value is null or empty", nameof(RequestNewValue));

                        if (!downloadedTask.IsCompleted)
                        {
                            this.LogInfo("Skipping latest config cache and proceeding with app launch", nameof(RequestNewValue));
                            SkipNewCacheValue(TimeSpan.FromHours(ConfigRequestTime));
                        }

                        this.LogInfo("Starting task to handle new config", nameof(RequestNewValue));

                        // Result is the raw downloaded string. A null body schedules a retry in an
                        // hour, and any other body goes to SetLatestCache.
                        _ = Task.Run(() =>
                        {
                            cachedValue = downloadedTask.Result;
                            this.LogInfo("Config Download Finished in " + _stopwatch.ElapsedMilliseconds, nameof(RequestNewValue));

                            if (cachedValue != null)
                            {
                                this.LogInfo("Setting latest cache", nameof(RequestNewValue));
                                SetLatestCache(cachedValue);
                            }
                            else
                            {
                                this.LogInfo("Skipping cache due to config being null", nameof(RequestNewValue));
                                SkipNewCacheValue(TimeSpan.FromHours(ConfigRequestTime));
                            }
                        });

                        this.LogInfo("END: Cached Value is null or empty", nameof(RequestNewValue));
                    }
                    else
                    {
                        // Normal path: the download was valid, so it is cached on this thread.
                        this.LogInfo("Setting latest config cache", nameof(RequestNewValue));
                        SetLatestCache(cachedValue);
                    }
                }
                else
                {
                    this.LogInfo("No internet connection available", nameof(RequestNewValue));
                    SkipNewCacheValue(TimeSpan.FromHours(ConfigRequestTime));
                }
            }
            catch (Exception e)
            {
                this.LogError($"Exception when waiting for Config Request {e}", nameof(RequestNewValue));
                SkipNewCacheValue(TimeSpan.FromHours(ConfigRequestTime));
            }

            this.LogInfo("END", nameof(RequestNewValue));

            return Task.CompletedTask;
        }

        /// <summary>
        /// Stores the value for one day, then raises the loaded event on a thread-pool task without
        /// waiting for it.
        /// </summary>
        private void SetLatestCache(string cachedValue)
        {
            SetNewCacheValue(cachedValue, TimeSpan.FromDays(ConfigRequestTime));
            _ = Task.Run(() =>
            {
                RaiseConfigLoadedEvent(cachedValue);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns null instead of throwing when reading the cache or parsing its content fails.
        /// </summary>
        public async Task<JObject> GetConfigAsync()
        {
            JObject cachedJObject = null;
            try
            {
                var cachedString = await GetValue().ConfigureAwait(false);
                cachedJObject = JObject.Parse(cachedString);
            }
            catch (Exception e)
            {
                this.LogError($"Exception when Parsing GetValue for Config {e}", nameof(GetConfigAsync));
            }
            return cachedJObject;
        }

        private void OnSessionTokenChange()
        {
            if (SessionPublisherStorage.Instance.ReadTokens(out var authToken, out var accessToken))
            {
                this.LogInfo("Session tokens updated: update tokens in auth provider", nameof(OnSessionTokenChange));
                // The constructed provider is discarded, so any effect on the stored tokens comes
                // from its constructor.
                _ = new OCCAuthProvider(authToken, accessToken);
            }
        }

        private void OnSettingsChange()
        {
            var latestUserSettings = CommonSettingsPublisherStorage.Instance.ReadCommonSettings();

            // The flag is cleared and written back before shutdown, so the same update is not
            // acted on again. Shutdown is marshalled to the WPF dispatcher thread.
            if (latestUserSettings.UpdateDone)
            {
                latestUserSettings.UpdateDone = false;
                CommonSettingsPublisherStorage.Instance.WriteCommonSettings(latestUserSettings, out _);
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Application.Current.Shutdown);
            }
        }
    }
}
