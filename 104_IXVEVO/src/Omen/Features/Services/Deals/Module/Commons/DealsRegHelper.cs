/*
 * Downloads deals metadata from the cloud API and hands it to the rest of the app. The shared
 * instance subscribes to network-status changes, and a download is started when the internet is
 * available or when StartUpdateDealsMetadata finds no stored key. UpdateDealsMetadata holds a
 * named mutex around the download, stores the response and status code in static fields of
 * DealsContentHelper, and publishes the config through the event aggregator. Request headers
 * describe platform, country, device, language, accessories, app version and a feature byte string
 * that is computed once per process. The authentication secret is cached for each server stack
 * under a lock.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Deals.Module.Constants;
using IXVEVO.Omen.Features.Services.Deals.Module.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;


namespace IXVEVO.Omen.Features.Services.Deals.Module.Commons
{
    public class DealsRegHelper
    {
        /// <summary>
        /// Prefix used in every log message from this class.
        /// </summary>
        private static readonly string _classname = typeof(DealsRegHelper).Name;
        /// <summary>
        /// Guards rebuilding of the cached secret in GetContentSecret.
        /// </summary>
        private static readonly object _contentSecretLock = new object();
        /// <summary>
        /// Shared store that supplies the current server stack and the launch count, and is also
        /// passed to the cloud API client.
        /// </summary>
        private static readonly OCCCommonStore _store = new OCCCommonStore();
        private const string FORCE_SHOW_GAMEPASS_KEY = "ForceShowGamepass";
        private const string FEATURE_BYTE_STRING_KEY = "FeatureByteString";
        private const int DONT_FORCE_GAMEPASS_VALUE = 0;
        private const string SHOW_GAMEPASS_FEATURE_BYTE = "qt";
        /// <summary>
        /// Both flags are set together in StartUpdateDealsMetadata, but only _bFirstBGLaunch is
        /// cleared after a download, so this one keeps recording that the session started without a
        /// stored key.
        /// </summary>
        internal bool _bFirstLaunch = false;
        internal bool _bFirstBGLaunch = false;
        /// <summary>
        /// Built on first use and reused for the life of the process, so settings changed later are
        /// not picked up. A nonzero force setting prefixes "qt" and ignores the override, e.g.
        /// device string "ab" becomes "qtab". Otherwise, a non-empty override replaces the device
        /// string completely, and if neither setting is present the device string is sent
        /// unchanged.
        /// </summary>
        private static readonly Lazy<string> _featureByte = new Lazy<string>(() =>
        {
            StringBuilder featureByteString = new StringBuilder(DeviceModel.FeatureByteString);
            OmenCommandCenterSettingsProvider.TryGetValueFromSettings(FORCE_SHOW_GAMEPASS_KEY, out int forceGamepassValue, DONT_FORCE_GAMEPASS_VALUE);
            OmenCommandCenterSettingsProvider.TryGetValueFromSettings(FEATURE_BYTE_STRING_KEY, out string featureByteStringOverride, string.Empty);

            if (forceGamepassValue != DONT_FORCE_GAMEPASS_VALUE)
            {
                OMENEventSource.Log.Info($"ForceGamePass is set to true. Adding '{SHOW_GAMEPASS_FEATURE_BYTE}' to the feature byte: {featureByteString}");
                featureByteString.Insert(0, SHOW_GAMEPASS_FEATURE_BYTE);
            }
            else if (featureByteStringOverride != string.Empty)
            {
                OMENEventSource.Log.Info($"Setting current feature byte: {featureByteString} to feature byte defined in registry {featureByteStringOverride}");
                featureByteString.Clear();
                featureByteString.Append(featureByteStringOverride);
            }

            return featureByteString.ToString();
        });
        /// <summary>
        /// Null until the first secret is built, so the first comparison with any stack fails and
        /// the secret is created.
        /// </summary>
        private static ServerStack? _lastStack;
        private static SecureString _contentSecret;
        private static DealsRegHelper _dealsRegHelper;
        /// <summary>
        /// Creates the instance on first access and returns that same instance on every later
        /// access.
        /// </summary>
        public static DealsRegHelper RegHelper
        {
            get
            {
                if (_dealsRegHelper == null)
                {
                    _dealsRegHelper = new DealsRegHelper();
                }
                return _dealsRegHelper;
            }
        }

        public DealsRegHelper()
        {
            // Each network status change now calls HandleNetworkStatusChanged on this instance.
            Mediator.EventAggregator.GetEvent<NetworkStatusChangedEvent>().Subscribe(HandleNetworkStatusChanged);
        }

        /// <summary>
        /// Maps the device to the platform header value: Omen is checked before Pavilion gaming,
        /// and any other maker gets OTHER.
        /// </summary>
        private static ContentPlatformType PlatformType
        {
            get
            {
                // Only IXVEVO devices are split by line; Omen is checked before Pavilion gaming.
                if (DeviceModel.IsHP)
                {
                    if (DeviceModel.IsOmen)
                    {
                        return ContentPlatformType.PC_OMEN;
                    }
                    else if (DeviceModel.IsPavilionGaming)
                    {
                        return ContentPlatformType.PAVILION;
                    }
                    else
                    {
                        return ContentPlatformType.HP_OTHER;
                    }
                }
                else
                {
                    return ContentPlatformType.OTHER;
                }
            }
        }

        public async Task StartUpdateDealsMetadata()
        {
            try
            {
                // The base GetLastEvaluatedKey always returns null, so unless a subclass overrides
                // it every start counts as a first launch and triggers a download.
                var startSectionLastStoredKey = GetLastEvaluatedKey("TEST");
                _bFirstBGLaunch = string.IsNullOrEmpty(startSectionLastStoredKey);
                _bFirstLaunch = _bFirstBGLaunch;
                if (_bFirstBGLaunch)
                {
                    await UpdateDealsMetadata();
                }
            }
            catch (Exception exc)
            {
                this.LogError($"{_classname}: StartUpdateDealsMetadata -> Exception: {exc.Message}");
            }
        }
        /// <summary>
        /// Returns null here; an override is expected to return the stored key for the section, and
        /// an empty or null result means no key.
        /// </summary>
        public virtual string GetLastEvaluatedKey(string section)
        {
            return null;
        }

        internal void HandleNetworkStatusChanged()
        {
            if (Networking.IsInternetAvailable)
            {
                // The returned task is discarded, so the caller does not wait and any failure in
                // the download is not observed here.
                _ = UpdateDealsMetadata();
            }
        }

        internal async Task UpdateDealsMetadata()
        {
            this.LogInfo($"{_classname}: UpdateDealsMetadata -> Trying to acquire LOCK");
            // The mutex is named, so every thread or process opening the same name competes for
            // it. lockAcquired tells whether this call got ownership; if not, the update is
            // skipped rather than waited for.
            using (var contentMetadataDownloadMutex = new Mutex(true, DealsConstants.DEALS_MUTEX_GUID, out var lockAcquired))
            {
                if (lockAcquired)
                {
                    this.LogInfo($"{_classname}: UpdateDealsMetadata -> LOCK acquired");
                    //Downloading Deals - Tagged Services
                    var metadataResult = await DownloadServicesAsync();
                    // The tuple holds the response in Item1, the config in Item2 and the HTTP
                    // status code in Item3. Only the config is published; the other two are kept
                    // in static fields.
                    DealsContentHelper._dealsResponse = metadataResult.Item1;
                    DealsContentHelper.ResultCode = metadataResult.Item3;
                    //publish event to update metadata
                    Mediator.EventAggregator.GetEvent<UpdateNewMetaDataEvent>().Publish(metadataResult.Item2);
                    // Clears the background-launch flag once the first download has finished.
                    if (_bFirstBGLaunch)
                    {
                        _bFirstBGLaunch = false;
                    }
                }
                else
                {
                    this.LogInfo($"{_classname}: UpdateDealsMetadata: Another thread already owns the mutex with id: {DealsConstants.DEALS_MUTEX_GUID}");
                }
            }
            this.LogInfo($"{_classname}: UpdateDealsMetadata -> Exiting method");
        }
        /// <summary>
        /// Builds a new API client on every call, authenticated with the secret cached for the
        /// store's current stack.
        /// </summary>
        public static Task<Tuple<Core.Common.CloudService.DealsResponse, Core.Common.CloudService.DealsResponseDataConfig, HttpStatusCode>> DownloadServicesAsync()
        {
            return new Core.Common.CloudService.CloudApi(
                new ContentAuthProvider(GetContentSecret(_store.CurrentStack)),
                _store)
                .GetDealsServices(GetServicesHeaders((int)DeviceModel.ThisDevice, LanguageUtil.GetSupportedLanguageCodeForHomepageContent()));
        }
        private static WebHeaderCollection GetServicesHeaders(int? deviceType, string lanuage)
        {
            // A null or zero device type leaves the header empty; otherwise the enum member name
            // is sent, which Enum.GetName returns as null for an undefined value.
            string deviceTypeString = string.Empty;
            if (deviceType != null && deviceType != 0)
            {
                deviceTypeString = Enum.GetName(typeof(Core.Model.Device.Models.DeviceEnums.DeviceType), deviceType);
            }
            // Values are read at call time, e.g. the timestamp is seconds since the Unix epoch in
            // UTC, while the feature byte is the value computed once and cached.
            return new WebHeaderCollection
            {
                 { "platform", PlatformType.ToString() },
                { "country", FeatureToggle.Instance.GetCountryCodeSync() },
                { "appLaunchCount", _store.AppLaunchCount.ToString() },
                { "deviceType", deviceTypeString },
                { "language", lanuage },
                { "currentTimestamp", DateTimeUtil.GetCurrentSecondSinceEpochUtc().ToString() },
                { "connectedDevices", ConnectedDevices() },
                { "appVersion", AssemblyHelper.GetEntryAssembly.Invoke().GetName().Version.ToString() },
                { "featureByte", _featureByte.Value }
            };
        }
        /// <summary>
        /// Joins accessory names with commas and adds a marker for a third-party plugin, e.g.
        /// accessories A and B plus a plugin give "A,B,ThirdPartyAccessory". No accessories and no
        /// plugin give an empty string.
        /// </summary>
        internal static string ConnectedDevices()
        {
            var connectedAccessories = DeviceModel.ConnectedAccessories.Select(x => x.ToString()).ToList();
            if (DeviceModel.IsThirdPartyDevicePlugin)
            {
                connectedAccessories.Add("ThirdPartyAccessory");
            }
            return string.Join(",", connectedAccessories);
        }
        /// <summary>
        /// The third part of the secret; it returns the same string whatever stack is passed.
        /// </summary>
        private static string ContentSecC(ServerStack stack)
        {
            return "CONTENT_SECRET_C_PLACEHOLDER";
        }

        /// <summary>
        /// The check outside the lock is a fast path while the stack is unchanged. The repeated
        /// check inside the lock stops a second thread from rebuilding a secret that another thread
        /// has just built, and a stack change forces a rebuild.
        /// </summary>
        private static SecureString GetContentSecret(ServerStack currentStack)
        {
            if (_lastStack == currentStack)
            {
                return _contentSecret;
            }
            lock (_contentSecretLock)
            {
                if (_lastStack == currentStack)
                {
                    return _contentSecret;
                }
                _lastStack = currentStack;
                // Combines three parts, always in the order A, B, C, for the given stack.
                _contentSecret = CryptUtil.GetSecret(
                    new List<string>
                    {
                        Core.Utilities.Constants.ContentSecA(currentStack),
                        Core.Utilities.Constants.ContentSecB(currentStack),
                        ContentSecC(currentStack)
                    });
            }

            return _contentSecret;
        }
    }
}
