using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using GoogleAnalytics;
using GoogleAnalytics.Args;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_UA.Internal;
using IXVEVO.Omen.Logger.APIs;
using Log = IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_UA.Internal.Log;

namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_UA
{
    /// <summary>
    /// GoogleAnalyticsSdkProvider
    /// </summary>
    /// <seealso cref="IAnalyticsProviderWithHitLogging" />
    public class GoogleAnalyticsSdkProvider : IAnalyticsProviderWithHitLogging
    {
        /// <summary>
        /// The tracking identifier credential key
        /// </summary>
        public const string TRACKING_ID_CREDENTIAL_KEY = "tid";

        /// <summary>
        /// The client identifier credential key
        /// </summary>
        public const string CLIENT_ID_CREDENTIAL_KEY = "cid";

        /// <summary>
        /// The analytics blocked country list
        /// </summary>
        private static readonly ICollection<string> ANALYTICS_BLOCKED_COUNTRY_LIST = new HashSet<string>();

        /// <summary>
        /// The system user
        /// </summary>
        private static readonly string _systemUser = WindowsIdentity.GetCurrent().User.ToString();

        /// <summary>
        /// The ga hit log mutex
        /// </summary>
        private static Mutex _gaHitLogMutex = null;

        /// <summary>
        /// The ga failed hit log mutex
        /// </summary>
        private static Mutex _gaFailedHitLogMutex = null;

        /// <summary>
        /// The provider arguments
        /// </summary>
        private AnalyticsProviderArgs _args;

        private bool _isInitialized;

        private bool _startSession;

        /// <summary>
        /// The GA hit log file name format
        /// </summary>
        private const string GA_HIT_LOG_FILE_NAME_FORMAT = "hits_{0}{1:D2}{2:D2}.{3:D3}.txt";

        /// <summary>
        /// The GA failed hit log file format
        /// </summary>
        private const string GA_FAILED_HIT_LOG_FILE_FORMAT = "unsent_{0}{1:D2}{2:D2}.{3:D3}.txt";

        /// <summary>
        /// The maximum size Kb hit log file
        /// </summary>
        private const int MAX_SIZE_KB_HIT_LOG_FILE = 1000;

        /// <summary>
        /// The maximum archived files
        /// </summary>
        private const int MAX_ARCHIVED_FILES = 14;

        /// <summary>
        /// The log directory path
        /// </summary>
        private string _logDirectoryPath;

        /// <summary>
        /// The analytics queue factory
        /// </summary>
        private AnalyticQueueFactory _analyticsQueueFactory;
        private TrackerManager _trackerManager;
        private Tracker _tracker;

        private readonly IDictionary<string, ICollection<Tuple<int, string>>> _trackingCustomDimensions;

        private readonly IDictionary<string, ICollection<Tuple<int, long>>> _trackingCustomMetrics;

        private readonly IDictionary<string, ICollection<Tuple<string, string>>> _trackingCustomContent;

        private ITrace Trace { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is initialized.
        /// </summary>
        /// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
        public bool IsInitialized
        {
            // Fast path without the lock once initialization is seen; the locked read covers a
            // caller racing with Initialize.
            get
            {
                if (_isInitialized)
                {
                    return _isInitialized;
                }


                // Locks are reentrant, so Initialize may read this property while already holding
                // the same lock.
                lock (_initializationLock)
                {
                    return _isInitialized;
                }
            }
            private set
            {
                lock (_initializationLock)
                {
                    _isInitialized = value;
                }
            }
        }

        private readonly object _initializationLock = new object();
        private readonly object _lockObject = new object();
        private readonly TaskCompletionSource<bool> _isGlobalOptOut =
            new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// The analytic queue
        /// </summary>
        private Lazy<IAnalyticQueue> _analyticQueue;


        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleAnalyticsSdkProvider"/> class.
        /// </summary>
        public GoogleAnalyticsSdkProvider()
        {
            _trackingCustomDimensions = new ConcurrentDictionary<string, ICollection<Tuple<int, string>>>();
            _trackingCustomMetrics = new ConcurrentDictionary<string, ICollection<Tuple<int, long>>>();
            _trackingCustomContent = new ConcurrentDictionary<string, ICollection<Tuple<string, string>>>();
        }

        /// <summary>
        /// Initializes the specified provider arguments.
        /// </summary>
        /// <param name="providerArgs">The provider arguments.</param>
        /// <param name="credentials">The credentials.</param>
        /// <param name="trace">The trace.</param>
        /// <exception cref="System.InvalidOperationException">The GoogleAnalyticsSdkProvider is already configured.</exception>
        /// <exception cref="ArgumentNullException">credentials</exception>
        /// <exception cref="ArgumentException">
        /// cid credential required
        /// or
        /// CID credential needs to be a hyphen-separated GUID.
        /// or
        /// credentials
        /// </exception>
        public void Initialize(
            AnalyticsProviderArgs providerArgs,
            IReadOnlyDictionary<string, string> credentials,
            ITrace trace)
        {
            // The whole setup runs under one lock so two concurrent calls cannot both pass the
            // already-initialized check.
            lock (_initializationLock)
            {
                if (IsInitialized)
                {
                    throw new InvalidOperationException("The GoogleAnalyticsSdkProvider is already configured.");
                }

                if (trace == null)
                {
                    throw new ArgumentNullException(nameof(trace));
                }

                Trace = trace;

                // The shared internal logger is assigned before any validation, so even a call
                // that throws for bad credentials leaves this trace as the logger.
                Internal.Logger.Log = Trace;

                Log.Info("Initializing GoogleAnalyticsSdkProvider");

                if (credentials == null)
                {
                    throw new ArgumentNullException(nameof(credentials));
                }

                if (!credentials.TryGetValue(CLIENT_ID_CREDENTIAL_KEY, out var anonymousClientId) ||
                    string.IsNullOrEmpty(anonymousClientId))
                {
                    throw new ArgumentException("cid credential required", nameof(credentials));
                }
                // "D" format only: 32 hex digits in 8-4-4-4-12 groups with hyphens and no braces,
                // e.g. 01234567-89ab-cdef-0123-456789abcdef.
                if (!Guid.TryParseExact(anonymousClientId, "D", out var cid))
                {
                    throw new ArgumentException("CID credential needs to be a hyphen-separated GUID.");
                }

                if (!credentials.TryGetValue(TRACKING_ID_CREDENTIAL_KEY, out var trackingId) ||
                    string.IsNullOrEmpty(trackingId))
                {
                    throw new ArgumentException("tid credential required", nameof(credentials));
                }

                _args = providerArgs;

                var platformInfoProvider = new GoogleAnalyticsPlatformProvider
                {
                    UserAgent = "Mozilla/5.0 (" + providerArgs.OsVersion + "; WOW64; Trident/7.0; rv:11.0) like Gecko",
                    UserLanguage = CultureInfo.CurrentUICulture.Name,
                    ViewPortResolution = new Dimensions(providerArgs.ViewPortWidth, providerArgs.ViewPortHeight),
                    ScreenResolution = new Dimensions(providerArgs.ScreenResolutionWidth, providerArgs.ScreenResolutionHeight),
                    AnonymousClientId = anonymousClientId
                };

                // Opt-out and enabled state are set on this manager below; the SDK provider keeps
                // it for dispatch, suspend and hit events.
                _trackerManager = new GoogleAnalyticsApplicationManager(platformInfoProvider, Trace)
                {
                    IsSecure = providerArgs.IsSecure
                };


                _tracker = _trackerManager.CreateTracker(trackingId);
                _tracker.AppId = providerArgs.AppId;
                _tracker.AppName = providerArgs.AppName;
                _tracker.AppVersion = providerArgs.AppVersion;
                _tracker.AnonymizeIP = providerArgs.IsAnonymizedIpEnabled;
                _tracker.Language = CultureInfo.CurrentUICulture.Name;
                _tracker.ViewportSize = new Dimensions(providerArgs.ViewPortWidth, providerArgs.ViewPortHeight);
                _tracker.ScreenResolution =
                    new Dimensions(providerArgs.ScreenResolutionWidth, providerArgs.ScreenResolutionHeight);


                _tracker.ClientId = anonymousClientId;

                // Explicitly cleared so a fresh manager starts in the opted-in state; the opt-out
                // setter does not clear queued hits when given false.
                _trackerManager.AppOptOut = false;

                _analyticsQueueFactory = new AnalyticQueueFactory(_trackerManager);

                _trackerManager.IsEnabled = true;
                // Starts on the silent queue: nothing is dispatched until
                // SetAnalyticsPermission(true) is called.
                SetAnalyticQueue(false);

                // Set last so other threads only see initialized once the tracker, factory and
                // queue all exist.
                IsInitialized = true;
            }
        }

        /// <summary>
        /// Runs the initialization check.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">GoogleAnalyticsSdkProvider has not been initialized.</exception>
        private void RunInitializationCheck()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("GoogleAnalyticsSdkProvider has not been initialized.");
            }
        }

        /// <summary>
        /// Determines whether [is analytics blocked asynchronous].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is analytics blocked asynchronous]; otherwise, <c>false</c>.
        /// </returns>
        public Task<bool> IsAnalyticsBlockedAsync() => IsAnalyticsGloballyBlockedAsync();

        /// <summary>
        /// Sets the analytics permission.
        /// </summary>
        /// <param name="isPermissionGiven">if set to <c>true</c> [is permission given].</param>
        public void SetAnalyticsPermission(bool isPermissionGiven)
        {
            RunInitializationCheck();
            // Switches between the silent and dispatch queues; hits already handed to the previous
            // queue stay with it.
            SetAnalyticQueue(isPermissionGiven);
        }

        /// <inheritdoc />
        public void SetCustomDimension(string eventId, int index, string value)
        {
            // The dictionaries are concurrent, but the per-event lists are plain List instances,
            // so all access goes through _lockObject.
            lock (_lockObject)
            {
                if (!_trackingCustomDimensions.TryGetValue(eventId, out var existingCustomDimensions))
                {
                    existingCustomDimensions = new List<Tuple<int, string>>();
                    _trackingCustomDimensions.Add(eventId, existingCustomDimensions);
                }

                // Duplicates are kept; if the same index is set twice, both are applied in order
                // and the later value is the one left on the hit.
                existingCustomDimensions.Add(new Tuple<int, string>(index, value));
            }
        }

        /// <inheritdoc />
        public void SetCustomMetric(string eventId, int index, long metricValue)
        {
            lock (_lockObject)
            {
                if (!_trackingCustomMetrics.TryGetValue(eventId, out var existingCustomDimensions))
                {
                    existingCustomDimensions = new List<Tuple<int, long>>();
                    _trackingCustomMetrics.Add(eventId, existingCustomDimensions);
                }

                existingCustomDimensions.Add(new Tuple<int, long>(index, metricValue));
            }
        }

        /// <inheritdoc />
        public void SetCustomContent(string eventId, string name, string value)
        {
            lock (_lockObject)
            {
                if (!_trackingCustomContent.TryGetValue(eventId, out var existingCustomContent))
                {
                    existingCustomContent = new List<Tuple<string, string>>();
                    _trackingCustomContent.Add(eventId, existingCustomContent);
                }

                existingCustomContent.Add(new Tuple<string, string>(name, value));
            }
        }

        /// <summary>
        /// Lists event ids that have custom data set but not yet consumed by a sent hit; blank ids
        /// are dropped from the result.
        /// </summary>
        public async Task<string[]> GetUntrackedEventIdsAsync()
        {
            return await Task.Run(() =>
            {
                lock (_lockObject)
                {
                    if (_trackingCustomDimensions.Count <= 0 && _trackingCustomContent.Count <= 0 && _trackingCustomMetrics.Count <= 0)
                    {
                        return Array.Empty<string>();
                    }

                    var keysWithCustomDimensions = _trackingCustomDimensions.Keys.Where(key => !string.IsNullOrWhiteSpace(key));
                    var keysWithCustomMetrics = _trackingCustomMetrics.Keys.Where(key => !string.IsNullOrWhiteSpace(key));

                    return _trackingCustomContent.Keys
                        .Where(key => !string.IsNullOrWhiteSpace(key))
                        .Union(keysWithCustomDimensions)
                        .Union(keysWithCustomMetrics)
                        .ToArray();
                }
            });
           
        }

        /// <summary>
        /// Sets the dispatch period.
        /// </summary>
        /// <param name="dispatchPeriod">The dispatch period.</param>
        public void SetDispatchPeriod(TimeSpan dispatchPeriod)
        {
            RunInitializationCheck();
            _trackerManager.DispatchPeriod = dispatchPeriod;
        }

        /// <summary>
        /// Request to start a session call analytics queue start session call.
        /// </summary>
        /// <param name="isPermissionGiven">indicating if user has given permission for analytics tracking.</param>
        public void StartAnalyticsSession(bool isPermissionGiven)
        {
            lock (_lockObject)
            {
                // The flag is consumed by the next hit that reaches SubmitTrackingData, which
                // marks it as a new session. The permission argument is not used.
                _startSession = true;
            }
        }

        /// <summary>
        /// Tracks the event.
        /// </summary>
        /// <param name="eventId"> EventId.</param>
        /// <param name="category">The category.</param>
        /// <param name="action">The action.</param>
        /// <param name="label">The label.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// Task submits tracking data.
        /// </returns>
        public virtual Task TrackEvent(string eventId, string category, string action, string label, long value)
        {
            RunInitializationCheck();
            return _analyticQueue.Value.QueueAnalytic(
            () =>
                SubmitTrackingData(
                    eventId,
                    HitBuilder.CreateCustomEvent(category, action, label, value)));
        }

        /// <summary>
        /// Force a tracking event bypassing analytics permission check.
        /// </summary>
        /// <param name="eventId">EventId.</param>
        /// <param name="category">The category.</param>
        /// <param name="action">The action.</param>
        /// <param name="label">The label.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// Task submits tracking data.
        /// </returns>
        public Task ForceTrackEvent(string eventId, string category, string action, string label, long value)
        {
            RunInitializationCheck();
            // Always takes the dispatch queue regardless of the permission currently set.
            return _analyticsQueueFactory.GetAnalyticQueue(true).Value
                .QueueAnalytic(
                    () =>
                        SubmitTrackingData(
                            eventId,
                            HitBuilder.CreateCustomEvent(category, action, label, value)));
        }
        
        /// <summary>
        /// Request to track user consented events.
        /// </summary>
        /// <param name="eventId"> EventId.</param>
        /// <param name="category">The category.</param>
        /// <param name="action">The action.</param>
        /// <param name="label">The label.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// Task submits tracking data.
        /// </returns>
        public Task TrackEventConsent(string eventId, string category, string action, string label, long value)
        {
            RunInitializationCheck();
            // Submitted directly, not through any queue, so the current permission state is not
            // consulted; the global block check in SubmitTrackingData still applies.
            return SubmitTrackingData(eventId,
                    HitBuilder.CreateCustomEvent(category, action, label, value));
        }

        /// <summary>
        /// Tracks the exception.
        /// </summary>
        /// <param name="eventId"> EventId.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="isFatal">if set to <c>true</c> [is fatal].</param>
        public Task TrackException(string eventId, string exception, bool isFatal)
        {
            RunInitializationCheck();
            return _analyticQueue.Value.QueueAnalytic(
                () =>
                    SubmitTrackingData(
                        eventId,
                        HitBuilder.CreateException(exception, isFatal)));
        }

        /// <summary>
        /// Tracks the timing.
        /// </summary>
        /// <param name="eventId"> EventId.</param>
        /// <param name="category">The category.</param>
        /// <param name="variable">The variable.</param>
        /// <param name="label">The label.</param>
        /// <param name="timingMilliseconds">The timing milliseconds.</param>
        public Task TrackTiming(string eventId, string category, string variable, string label, uint timingMilliseconds)
        {
            RunInitializationCheck();
            return _analyticQueue.Value.QueueAnalytic(
                () =>
                    SubmitTrackingData(
                        eventId,
                        HitBuilder.CreateTiming(
                            category,
                            variable,
                            TimeSpan.FromMilliseconds(timingMilliseconds),
                            label)));
        }

        /// <summary>
        /// Tracks the view.
        /// </summary>
        /// <param name="eventId"> EventId.</param>
        /// <param name="view">The view.</param>
        public Task TrackView(string eventId, string view)
        {
            RunInitializationCheck();
            return _analyticQueue.Value.QueueAnalytic(
                () =>
                    SubmitTrackingData(
                        eventId,
                        HitBuilder.CreateScreenView(view)));
        }

        /// <summary>
        /// Sets the global opt out.
        /// </summary>
        /// <param name="optOut">if set to <c>true</c> [opt out].</param>
        /// <returns></returns>
        private static async Task<bool> SetGlobalOptOut(bool optOut)
        {
            // Always completes with false and ignores its argument.
            return await Task.FromResult(false).ConfigureAwait(false);
        }

        /// <summary>
        /// Attempts to set global opt out.
        /// </summary>
        /// <param name="optOut">if set to <c>true</c> [opt out].</param>
        private static async Task TrySetGlobalOptOut(bool optOut)
        {
            try
            {
                await SetGlobalOptOut(optOut).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets the global opt out.
        /// </summary>
        /// <returns></returns>
        private Task<bool> GetGlobalOptOut()
        {
            return IsAnalyticsBlockedByPolicyAsync();
        }

        /// <summary>
        /// Determines whether [is analytics blocked by policy asynchronous].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is analytics blocked by policy asynchronous]; otherwise, <c>false</c>.
        /// </returns>
        private async Task<bool> IsAnalyticsBlockedByPolicyAsync()
        {
            var isAnalyticsBlocked = await IsAnalyticsPolicyBlocked().ConfigureAwait(false);
            await TrySetGlobalOptOut(isAnalyticsBlocked).ConfigureAwait(false);
            return isAnalyticsBlocked;
        }

        /// <summary>
        /// Determines whether [is analytics globally blocked].
        /// </summary>
        /// <returns></returns>
        private async Task<bool> IsAnalyticsGloballyBlockedAsync()
        {
            // The block decision is computed once per instance and then reused for its lifetime.
            if (_isGlobalOptOut.Task.IsCompleted)
            {
                return await _isGlobalOptOut.Task;
            }

            RunInitializationCheck();
            var optOut = await GetGlobalOptOut().ConfigureAwait(false);
            Log.Warn($"Global OptOut: {optOut}");
            // TrySetResult lets concurrent first callers race harmlessly; only the first result
            // sticks, though each caller returns its own computed value.
            _isGlobalOptOut.TrySetResult(optOut);
            return optOut;
        }

        /// <summary>
        /// Determines whether [is analytics policy blocked].
        /// </summary>
        /// <returns></returns>
        private async Task<bool> IsAnalyticsPolicyBlocked()
        {
            var countryCode = await _args.CountryCodeFunc().ConfigureAwait(false);
            var isEmbargo = await _args.IsEmbargoFunc().ConfigureAwait(false);
            // Blocked when the country is listed or an embargo applies. The list starts empty and
            // nothing shown adds to it, so only the embargo can block here.
            return ANALYTICS_BLOCKED_COUNTRY_LIST.Contains(countryCode) | isEmbargo;
        }

        /// <summary>
        /// Sets the analytic queue.
        /// </summary>
        /// <param name="isPermissionGiven">if set to <c>true</c> [is permission given].</param>
        private void SetAnalyticQueue(bool isPermissionGiven)
        {
            lock (_lockObject)
            {
                _analyticQueue = _analyticsQueueFactory.GetAnalyticQueue(isPermissionGiven);
            }
        }

        /// <summary>
        /// Submits the tracking data.
        /// </summary>
        /// <param name="eventId">The event identifier.</param>
        /// <param name="hitBuilder">The hit builder.</param>
        /// <returns></returns>
        private async Task SubmitTrackingData(string eventId, HitBuilder hitBuilder)
        {
            // Every hit waits here until IsAnalyticsBlockedAsync has completed once; before that
            // call, submitted hits stay pending.
            bool optOut = await _isGlobalOptOut.Task.ConfigureAwait(false);

            if (optOut)
            {
                return;
            }

            // The custom data is consumed and removed under the lock, so each set of values
            // attaches to exactly one hit for that event id.
            lock (_lockObject)
            {
                if (_trackingCustomDimensions.TryGetValue(eventId, out var customDimensions))
                {
                    foreach (var customDimension in customDimensions)
                    {
                        hitBuilder = hitBuilder.SetCustomDimension(customDimension.Item1, customDimension.Item2);
                    }

                    _trackingCustomDimensions.Remove(eventId);
                }

                if (_trackingCustomMetrics.TryGetValue(eventId, out var customMetrics))
                {
                    foreach (var customMetric in customMetrics)
                    {
                        hitBuilder = hitBuilder.SetCustomMetric(customMetric.Item1, customMetric.Item2);
                    }

                    _trackingCustomMetrics.Remove(eventId);
                }

                if (_trackingCustomContent.TryGetValue(eventId, out var customContents))
                {
                    foreach (var customContent in customContents)
                    {
                        // Custom content uses raw parameter names rather than indexed dimensions
                        // or metrics.
                        hitBuilder = hitBuilder.Set(customContent.Item1, customContent.Item2);
                    }

                    _trackingCustomContent.Remove(eventId);
                }

                if (_startSession)
                {
                    Log.Info("Sending start new session");
                    hitBuilder = hitBuilder.SetNewSession();
                    _startSession = false;
                }

                Log.Info("Sending event " + eventId);
                // Send is called inside the lock, keeping the session flag and custom data
                // consistent with the hit that carried them.
                _tracker.Send(hitBuilder.Build(eventId));
            }

           
        }

        /// <summary>
        /// Resumes this instance.
        /// </summary>
        public void Resume()
        {
            RunInitializationCheck();
            _trackerManager.Resume();
        }


        /// <summary>
        /// Suspends the asynchronous.
        /// </summary>
        /// <returns></returns>
        public Task SuspendAsync()
        {
            RunInitializationCheck();
            return _trackerManager.SuspendAsync();
        }
        #region IAnalyticsProviderWithMessageRequeueStats interface implementation
        /// <summary>
        /// Adds message requeue statistics to tracking events [EXPERIMENTAL]
        /// </summary>
        /// <param name="countKey">The custom dimension key used to track message requeue attempts</param>
        /// <param name="causeKey">The custom dimension key used to capture the exception that caused message requeue</param>
        public void EnableMessageRequeueStats(string countKey, string causeKey)
        {
            _analyticsQueueFactory.EnableMessageRequeueStats(countKey, causeKey);
        }

        /// <summary>
        /// Removes message requeue statistics from tracking events
        /// </summary>
        public void DisableMessageRequeueStats()
        {
            _analyticsQueueFactory.DisableMessageRequeueStats();
        }

        #endregion

        #region IAnalyticsProviderWithHitLogging interface implementation

        /// <summary>
        /// Log google analytic hits to log directory.
        /// </summary>
        /// <param name="logDir">Hit log directory</param>
        public void LogAnalyticHits(string logDir)
        {
            // Handlers and mutexes are set up only on the first call; later calls only change the
            // directory, so the handlers are never subscribed twice.
            if (string.IsNullOrEmpty(_logDirectoryPath))
            {
                RunInitializationCheck();
                // Watch the hit processing engine in order to log it.  If you don't want to log, deregister
                // these same two events.
                _trackerManager.HitSent += OnSentHit;
                _trackerManager.HitMalformed += OnHitMalformed;
                _trackerManager.HitFailed += OnHitFailed;

                if (_gaHitLogMutex == null)
                {
                    // Named in the Global namespace and per Windows user SID, so every process
                    // running as this user shares one lock per log kind.
                    _gaHitLogMutex = new Mutex(false, "Global\\OmenOGH_GALib_GAHitLog_Mutex_" + _systemUser);
                    _gaFailedHitLogMutex = new Mutex(false, "Global\\OmenOGH_GALib_GAFailedHitLog_Mutex_" + _systemUser);
                }
            }
            _logDirectoryPath = logDir;
        }

        /// <summary>
        /// Stop logging of google analytics hits.
        /// </summary>
        public void StopLoggingHits()
        {
            RunInitializationCheck();
            // Stop the hit log output
            _trackerManager.HitSent -= OnSentHit;
            _trackerManager.HitMalformed -= OnHitMalformed;
            _trackerManager.HitFailed -= OnHitFailed;

            if (_gaHitLogMutex != null)
            {
                // The mutexes are static, so stopping on one instance disposes them for every
                // instance in the process.
                _gaHitLogMutex.Dispose();
                _gaHitLogMutex = null;
            }
            if (_gaFailedHitLogMutex != null)
            {
                _gaFailedHitLogMutex.Dispose();
                _gaFailedHitLogMutex = null;
            }
            _logDirectoryPath = null;
        }

        /// <summary>
        /// Called when [sent hit].
        /// </summary>
        /// <param name="sender">Hit sent sender object.</param>
        /// <param name="e">HIT sent event arguments.</param>
        private void OnSentHit(object sender, HitSentEventArgs e)
        {
            JObject jsonHitObject = JObject.FromObject(e);

            // Sent and malformed hits share one mutex and the hits_ file; failed hits use the
            // unsent_ file.
            AppendHitToLog(jsonHitObject, "Sent", _gaHitLogMutex);
        }

        /// <summary>
        /// Called when [hit malformed].
        /// </summary>
        /// <param name="sender">Hit sent sender object.</param>
        /// <param name="e">HIT sent event arguments.</param>
        private void OnHitMalformed(object sender, HitMalformedEventArgs e)
        {
            // { "Message":"Hit length maximum reached - 2304 bytes is greater than the allowed maximum of 2048 bytes for a POST. Please shorten your hit and retry.","ExceptionType":"Message"}
            JObject jsonHitObject = JObject.FromObject(e);
            AppendHitToLog(jsonHitObject, "Malformed", _gaHitLogMutex);
        }

        /// <summary>
        /// Called when [hit failed].
        /// </summary>
        /// <param name="sender">Hit sent sender object.</param>
        /// <param name="e">HIT sent event arguments.</param>
        private void OnHitFailed(object sender, HitFailedEventArgs e)
        {
            // {"Message":"Could not send the hit to Google Analytics servers.","ExceptionType":"Inner"}
            JObject jsonHitObject = JObject.FromObject(e);
            AppendHitToLog(jsonHitObject, "Failed", _gaFailedHitLogMutex, GA_FAILED_HIT_LOG_FILE_FORMAT);
        }

        /// <summary>
        /// Append JSON hit object to the log file.
        /// </summary>
        /// <param name="jsonHitObject"></param>
        /// <param name="hitType"></param>
        /// <param name="fileMutex"></param>
        private void AppendHitToLog(JObject jsonHitObject, string hitType, Mutex fileMutex, string fileFormatString = GA_HIT_LOG_FILE_NAME_FORMAT)
        {
            if (string.IsNullOrEmpty(_logDirectoryPath))
            {
                return;
            }

            string[] filesInLogDir = null;
            try
            {
                filesInLogDir = GetMatchingFiles(fileFormatString);
                string[] allLogFiles = Directory.GetFiles(_logDirectoryPath, string.Format(fileFormatString, "*", "", "", "*"))
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();
                // Files from all days are counted, and at most one is deleted per hit. The oldest
                // is the first in name order, since names carry the date.
                if (allLogFiles.Length > MAX_ARCHIVED_FILES)
                {
                    Log.Info($"AppendHitToLog: Max archive files limit exceeded. Max limit: {MAX_ARCHIVED_FILES}.");
                    try
                    {
                        string fileForDelete = allLogFiles[0]; // Get the oldest file
                        Log.Info("AppendHitToLog: Try to Deleting a older log file: " + fileForDelete);
                        File.Delete(fileForDelete);
                        Log.Info("AppendHitToLog: Deleted The log file. Success.");
                    }
                    catch (Exception ex)
                    {
                        Log.Info("AppendHitToLog: Exception while deleting file. Error: " + ex.Message);
                        // When deletion fails, this hit is dropped rather than written.
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // A listing failure leaves filesInLogDir null, so the hit goes into file number
                // 000 for today.
                Log.Info("AppendHitToLog: Exception while retrieving matching log files. Error: " + ex.Message);
            }

            // We want to add HitType to the final JSON object
            jsonHitObject.Add("HitType", hitType);
            string jsonText = jsonHitObject.ToString(Formatting.Indented);

            // Rolling log filename, include a dd.nnn at the end as a rolling count
            // Calculated based on the current time every time
            // Ex:  hits_160302.001.txt
            
            string path = string.Empty;
            try
            {
                if (fileMutex != null)
                {
                    fileMutex.WaitOne();
                }

                // The name is chosen inside the mutex, but from a listing taken before it was
                // acquired.
                string hitFileName = GetRollingHitFileName(filesInLogDir, jsonText.Length, fileFormatString);

                path = Path.Combine(_logDirectoryPath, hitFileName);

                // OpenOrCreate plus a seek to the end appends without truncating what other
                // processes wrote.
                using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        // Advance to the end of file for appends
                        fs.Seek(0, SeekOrigin.End);

                        sw.WriteLine(jsonText);
                        sw.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Unable to add hit to " + Path.GetFileName(path) + " log due to " + ex.Message + ".");
                return;
            }
            finally
            {
                if (fileMutex != null)
                {
                    // Released even after a write failure, so other processes are not left waiting
                    // on an abandoned mutex.
                    fileMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Get all files in log directory matching with GA hit log format.
        /// </summary>
        /// <param name="fileFormatString"></param>
        /// <returns></returns>
        private string[] GetMatchingFiles(string fileFormatString = GA_HIT_LOG_FILE_NAME_FORMAT)
        {
            DateTime now = DateTime.Now;
            int year = now.Year % 100;

            // The date part is filled in and the number becomes a "*" wildcard, e.g.
            // hits_240305.*.txt matches all of today's files.
            return Directory.GetFiles(_logDirectoryPath, string.Format(fileFormatString, year, now.Month, now.Day, "*"));
        }

        /// <summary>
        /// Compute rolling file name at write time based on file length
        /// We cannot count the file length during open and write each hit since
        /// size and counting will not be accurate cause of existence of multiple instances.
        /// </summary>
        /// <param name="filesInLogDir"></param>
        /// <param name="newDataSize"></param>
        /// <returns></returns>
        private string GetRollingHitFileName(string[] filesInLogDir, int newDataSize = 0, string fileFormatString = GA_HIT_LOG_FILE_NAME_FORMAT)
        {
            DateTime now = DateTime.Now;
            // Two-digit year, e.g. 2024 becomes 24, so the name reads yyMMdd.
            int year = now.Year % 100;

            string rollingHitFile;
            if (filesInLogDir == null || filesInLogDir.Length == 0)
            {
                rollingHitFile = string.Format(
                       fileFormatString,
                       year,
                       now.Month,
                       now.Day,
                       0);
            }
            else
            {
                // Get the file wiht max NNN part
                int maxNNN = 0;
                int maxNNNIndex = 0;
                // Names that do not parse give -1, so any parsable file wins over them.
                maxNNN = GetHitLogFileNNNValue(filesInLogDir[0]);
                for (int i = 1; i < filesInLogDir.Length; i++)
                {
                    int tmpNNN = GetHitLogFileNNNValue(filesInLogDir[i]);
                    if (tmpNNN > maxNNN)
                    {
                        maxNNNIndex = i;
                        maxNNN = tmpNNN;
                    }
                }

                string maxNNNFile = filesInLogDir[maxNNNIndex];
                FileInfo fInfo = new FileInfo(maxNNNFile);
                // Rounded up to whole KB. With 1023 KB already in the file and 1,500 characters of
                // new data, 1024 KB is still within the 1000 KB limit only if the total stays at
                // or under 1000; otherwise a new number is started. The new data is counted in
                // characters, not encoded bytes.
                if ((fInfo.Length + newDataSize + 1023) / 1024 <= MAX_SIZE_KB_HIT_LOG_FILE)
                {
                    // Latest NNN file size allows new data to be added
                    rollingHitFile = Path.GetFileName(maxNNNFile);
                }
                else
                {
                    // New data will exceed file size limit, 
                    // switch to new NNN file

                    maxNNN++;
                    // Incremented from the highest number, e.g. .004 to .005.
                    rollingHitFile = string.Format(
                           fileFormatString,
                           year,
                           now.Month,
                           now.Day,
                           maxNNN);
                }
            }

            return rollingHitFile;
        }

        /// <summary>
        /// Get NNN file number from filename.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private static int GetHitLogFileNNNValue(string filename)
        {
            int dotCharIndex1 = -1, dotCharIndex2 = -1;
            // Reads the text between the first and second dots, e.g. "003" in hits_240305.003.txt.
            // If a directory in the path holds a dot, that part is read instead.
            for (int i = 0, dotFound = 0; i < filename.Length && dotFound < 2; i++)
            {
                if (filename[i] == '.')
                {
                    dotCharIndex1 = dotCharIndex2;
                    dotCharIndex2 = i;
                    dotFound++;
                }
            }
            if (dotCharIndex1 == -1)
            {
                return -1;
            }
            int nnnVal;
            nnnVal = Int32.TryParse(filename.Substring(dotCharIndex1 + 1, dotCharIndex2 - dotCharIndex1 - 1), out nnnVal) ? nnnVal : -1;
            // Any negative parse result is normalised to -1 as the invalid marker.
            nnnVal = nnnVal < 0 ? -1 : nnnVal;
            return nnnVal;
        }

        #endregion
    }
}
