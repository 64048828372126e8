/*
 * Downloads a JSON configuration file over HTTPS and serves it through the BackgroundValueCache
 * base, which calls RequestNewValue when it needs a fresh value. The constructor picks the file
 * name and the unified login server stack from the current OCC stack. It then registers
 * RequestNewValue as the cache's refresh callback and subscribes to session token changes. A good
 * download is saved to two stores, cached for a day and raised as a parsed JObject on a background
 * task. A failed download keeps the old value. GetConfigAsync reads the cached string and parses
 * it, returning null on any failure.
 */
namespace IXVEVO.Omen.OmenCommandCenterBackground;

using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.Storage;

internal sealed class BackgroundConfigSource : BackgroundValueCache, IConfigSource
{
    private const string HTTPS_CONFIG_URL = "https://content.cdnhost.example/config";
    private readonly string _configFileName;
    private readonly CommonStore _unifiedLoginStore = new();
    private readonly Stopwatch _stopwatch = new();
    /// <summary>
    /// The event name passed to the base is the same name written in the timing log of
    /// RequestNewValue.
    /// </summary>
    internal BackgroundConfigSource(IOCCCommonStore occCommonStore) : base("GetConfigEvent", true, true)
    {
        // Set config filename and unified login server stack based on OCC settings
        switch (occCommonStore.CurrentStack)
        {
            case IXVEVO.Omen.Core.Utilities.ServerStack.Staging:
                _configFileName = "omencc-config-3.0-stg";
                this._unifiedLoginStore.CurrentServerStack = IXVEVO.UnifiedLogin.Utilities.ServerStack.Staging;
                break;
            case IXVEVO.Omen.Core.Utilities.ServerStack.Development:
                _configFileName = "omencc-config-3.0-dev";
                this._unifiedLoginStore.CurrentServerStack = IXVEVO.UnifiedLogin.Utilities.ServerStack.Development;
                break;
            // Any stack other than Staging or Development, including Production, gets the
            // production file name and login stack.
            default:
                _configFileName = "omencc-config-3.0";
                this._unifiedLoginStore.CurrentServerStack = IXVEVO.UnifiedLogin.Utilities.ServerStack.Production;
                break;
        }

        var unifiedLoginStore = new CommonStore
        {
            IsProd = true
        };
        UnifiedBackgroundLogger.SetupLog();
        AppSettingsHelper.CheckSetRequiredStoreSettings();
        SessionPublisherStorage.Instance.RegisterContentChangedEvent(OnSessionTokenChange);
        // This is an assignment, not +=, so it replaces any callback OnRequestNewValue already
        // held.
        this.OnRequestNewValue = RequestNewValue;
    }

    private void RaiseConfigLoadedEvent(string config)
    {
        var eventHandler = new CustomEventHandler();
        eventHandler.RaiseEvent(JObject.Parse(config));
    }

    private Task RequestNewValue()
    {
        string cachedValue = null;
        if (Networking.IsInternetAvailable)
        {
            try
            {
                _stopwatch.Restart();
                // DownloadType returns a string directly, so the method blocks here until it has a
                // response; if it throws, cachedValue stays null and the skip path below runs.
                string downloadedValue = HttpRequestHelper.DownloadType<string>(new HttpRequestBuilder() { Endpoint = $"{HTTPS_CONFIG_URL}/{_configFileName}" });
                _stopwatch.Stop();
                this.LogInfo($"Handled request for GetConfigEvent in {_stopwatch.ElapsedMilliseconds}")
                ;

                // valid response, then the value is cached
                if (!string.IsNullOrWhiteSpace(downloadedValue) && JObject.Parse(downloadedValue) != null)
                {
                    // This save is not awaited, so it runs on the thread pool and cannot change
                    // what is cached here; its arguments are the download, the app assembly name
                    // and version, and the country code.
                    Task.Run(() => AgeConfig.SaveAsync(downloadedValue, System.Windows.Application.ResourceAssembly.GetName().Name, System.Windows.Application.ResourceAssembly.GetName().Version.ToString(), FeatureToggle.Instance.GetCountryCodeSync())).ConfigureAwait(false);
                    AutoLaunchConfig.SaveData(downloadedValue);
                    cachedValue = downloadedValue;
                }
            }
            catch
            {
                // Every exception is logged and swallowed, including a JObject.Parse failure on
                // malformed text, so control still reaches the skip branch.
                this.LogError("Exception in BackgroundConfigSource when waiting for Config Request");
            }
        }

        // failed to retrieve a new val from the websites then keep the old val and wait an hour before re-requesting
        if (string.IsNullOrEmpty(cachedValue))
        {
            this.SkipNewCacheValue(TimeSpan.FromHours(1.0));
        }
        else
        {
            // The event is raised only after the new value is in the cache, on its own task, so
            // listeners parsing it do not delay the return.
            this.SetNewCacheValue(cachedValue, TimeSpan.FromDays(1.0));
            Task.Run(() => RaiseConfigLoadedEvent(cachedValue)).ConfigureAwait(false);
        }

        // All work above runs synchronously, so a completed task satisfies the Task-returning
        // callback signature.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Awaits the cached string; if GetValue throws or JObject.Parse rejects the text, the error is
    /// logged and null is returned, so callers must check for null.
    /// </summary>
    public async Task<JObject> GetConfigAsync()
    {
        JObject cachedJObject = null;
        try
        {
            string result = await this.GetValue().ConfigureAwait(false);
            cachedJObject = JObject.Parse(result);
        }
        catch
        {
            this.LogError("Exception in BackgroundConfigSource when Parsing GetValue for Config");
        }

        return cachedJObject;
    }

    /// <summary>
    /// Runs each time session storage reports changed content; when ReadTokens returns false
    /// nothing happens.
    /// </summary>
    private void OnSessionTokenChange()
    {
        if (SessionPublisherStorage.Instance.ReadTokens(out var accessToken, out var idToken))
        {
            this.LogInfo("Session tokens updated: update tokens in auth provider");
            // The new provider is built from the fresh tokens and is not stored in any field.
            _ = new OCCAuthProvider(accessToken, idToken);
        }
    }
}
