namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4
{
    using global::System;
    using global::System.Collections.Concurrent;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Globalization;
    using global::System.IO;
    using global::System.Linq;
    using global::System.Security.Principal;
    using global::System.Text;
    using global::System.Text.RegularExpressions;
    using global::System.Threading;
    using global::System.Threading.Tasks;

    using global::IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4.RegistryProvider;
    using global::IXVEVO.Omen.Logger.APIs;
    using global::IXVEVO.Shared.Enums;
    using global::IXVEVO.Shared.Threading;

    using global::GoogleAnalytics;
    using global::GoogleAnalytics.Args;
    using global::Microsoft.Win32;

    using global::Newtonsoft.Json;
    using global::Newtonsoft.Json.Linq;

    /// <summary>
    /// The Google Analytics SDK provides multiple features for collecting and reporting information about application use through the Google Analytics service.
    /// </summary>
    public class GoogleAnalyticsSdkProvider : IAnalyticsProviderWithHitLogging
    {
        /// <summary>
        /// Credential key identifying the tid needed to report data with the Google Analytics SDK. The value must be a well formatted
        /// string associated with the property value.
        /// </summary>
        public const string TRACKING_ID_CREDENTIAL_KEY = "tid";

        /// <summary>
        /// Credential key identifying the cid needed to report data with the Google Analytics SDK. The value must be a well formatted
        /// Guid string associated with the property value.
        /// </summary>
        public const string CLIENT_ID_CREDENTIAL_KEY = "cid";

        /// <summary>
        /// Credential key identifying the apisec needed to report data with the Google Analytics SDK. The value must be a well formatted
        /// string associated with the property value.
        /// </summary>
        public const string API_CREDENTIAL_KEY = "apiid";

        public const string NEW_CID_FOUND_KEY = "new_cid";

        /// <summary>
        /// A hold of provider arguments.
        /// </summary>
        private AnalyticsProviderArgs _args;

        /// <summary>
        /// A flag indicating provider initialization status.
        /// </summary>
        private bool _isInitialized;

        private static readonly ICollection<string> ANALYTICS_BLOCKED_COUNTRY_LIST = new HashSet<string>();

        /// <summary>
        /// Session timeout interval in minutes.
        /// </summary>
        private const int SESSION_INTERVAL = 60;

        /// <summary>
        /// Log file name formats
        /// </summary>
        private const string GA_HIT_LOG_FILE_NAME_FORMAT = "hits_{0}{1:D2}{2:D2}.{3:D3}.txt";
        private const string GA_FAILED_HIT_LOG_FILE_FORMAT = "unsent_{0}{1:D2}{2:D2}.{3:D3}.txt";

        /// <summary>
        /// Max file size allowed for a log file in KB
        /// </summary>
        private const int MAX_SIZE_KB_HIT_LOG_FILE = 1000;

        /// <summary>
        /// Max archived files
        /// </summary>
        private const int MAX_ARCHIVED_FILES = 14;

        // Hit logging directory path
        private string _logDirectoryPath;

        // Hit logging Mutex - keeps Hit logging in sync per OS login account across separately running instances of GAUA
        private Mutex _gaHitLogMutex;
        private Mutex _gaFailedHitLogMutex;

        // Current user sid
        private static readonly string _systemUser = WindowsIdentity.GetCurrent().User.ToString();

        // Analytic queue factory.
        private Internal.AnalyticQueueFactory _analyticsQueueFactory;

        private TrackerManager _trackerManager;

        private Tracker _tracker;

        private readonly IDictionary<string, ICollection<Tuple<string, string>>> _trackingUserCustomDimensions;

        private readonly IDictionary<string, ICollection<Tuple<string, string>>> _trackingEventCustomDimensions;

        private readonly IDictionary<string, ICollection<Tuple<string, string>>> _trackingLargeCustomDimensions;

        private readonly IDictionary<string, ICollection<Tuple<int, long>>> _trackingCustomMetrics;

        private readonly IDictionary<string, ICollection<Tuple<string, string>>> _trackingCustomContent;

        // Thread synchronization object.
        private readonly object _initializationLock = new object();

        // Thread synchronization object.
        private readonly object _lockObject = new object();

        // Lazily initialized tasks used to queue messages for processing.
        private Lazy<Internal.IAnalyticQueue> _analyticQueue;

        // Long label events for GAUA to 'GAUA V2'
        private readonly HashSet<string> _longLabelEvents = new HashSet<string>();

        // used to track state of global app opt out. This will get set once we find out if GA is enabled/disabled
        private readonly TaskCompletionSource<bool> _isGlobalOptOut = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        // registry service
        private IRegistryService _registryService;

        // system lock helper
        private ISystemLockHelper _systemLockHelper;
        // lock name of current user
        protected static readonly string _lockName = "lock_" + Environment.UserName;

        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleAnalyticsSdkProvider"/> class.
        /// </summary>
        /// <param name="enableValidationServer">If <see langword="true"/>, validation server will be enabled.</param>
        public GoogleAnalyticsSdkProvider(bool enableValidationServer)
        {
            this.EnableValidationServer = enableValidationServer;

            this._trackingUserCustomDimensions = new ConcurrentDictionary<string, ICollection<Tuple<string, string>>>();
            this._trackingEventCustomDimensions = new ConcurrentDictionary<string, ICollection<Tuple<string, string>>>();
            this._trackingLargeCustomDimensions = new ConcurrentDictionary<string, ICollection<Tuple<string, string>>>();
            this._trackingCustomMetrics = new ConcurrentDictionary<string, ICollection<Tuple<int, long>>>();
            this._trackingCustomContent = new ConcurrentDictionary<string, ICollection<Tuple<string, string>>>();
        }

        /// <summary>
        /// Gets a value indicating whether the SDK has been initialized  and is ready to use.
        /// </summary>
        public virtual bool IsInitialized
        {
            // Returns true without locking once set, and only takes the lock to re-read a false
            // value.
            get
            {
                if (this._isInitialized)
                {
                    return this._isInitialized;
                }

                lock (this._initializationLock)
                {
                    return this._isInitialized;
                }
            }

            private set
            {
                lock (this._initializationLock)
                {
                    this._isInitialized = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the SDK has been enable to use validation server.
        /// </summary>
        private bool EnableValidationServer { get; set; }

        /// <summary>
        /// Gets or sets a PlatformName representation of the application that GAUA is running on.
        /// </summary>
        public string PlatformName { get; set; }

        /// <summary>
        /// Gets or sets a OSCountryName representation of the application that GAUA is running on.
        /// </summary>
        public string OSCountryName { get; set; }

        private ITrace Trace { get; set; }

        /// <summary>
        /// Initializes the Google Analytics SDK. This method must finish running before the SDK can record data.
        /// </summary>
        /// <param name="providerArgs">The <see cref="AnalyticsProviderArgs" /> with provider values which describe attributes of the application environment.</param>
        /// <param name="credentials">
        /// The <see cref="IReadOnlyDictionary{TKey,TValue}" /> containing relevant credentials needed to report Google Analytics data.
        /// The dictionary must contain the values mapped to the relevant constants <seealso cref="GoogleAnalyticsSdkProvider" />, with a well-formatted credential values.
        /// </param>
        /// <param name="trace">
        /// An ITrace instance used by the provider to log information as messages are queued and analytics service requests are made.
        /// </param>
        /// <remarks>Throws ArgumentNullException if trace is null.</remarks>
        /// <exception cref="InvalidOperationException">The provider has already been configured.</exception>
        /// <exception cref="ArgumentException">Thrown when the credentials dictionary does not contain a key representing a needed credential, or when the values for the cid and tid keys are not well-formed strings.</exception>
        public void Initialize(AnalyticsProviderArgs providerArgs, IReadOnlyDictionary<string, string> credentials, ITrace trace)
        {
            lock (this._initializationLock)
            {
                if (this.IsInitialized)
                {
                    throw new InvalidOperationException("The GoogleAnalyticsSdkProvider is already configured.");
                }

                if (trace == null)
                {
                    throw new ArgumentNullException(nameof(trace));
                }

                // Trace is assigned before the credentials are checked, so the log line below, and
                // later errors, have a logger even when validation throws.
                this.Trace = trace;
                Internal.Logger.Log = trace;
                Internal.Log.Info("Initializing GoogleAnalyticsSdkProvider");

                if (credentials == null)
                {
                    throw new ArgumentNullException(nameof(credentials));
                }

                var cid = credentials.TryGetValue(CLIENT_ID_CREDENTIAL_KEY, out var cidValue);
                var tid = credentials.TryGetValue(TRACKING_ID_CREDENTIAL_KEY, out var tidValue);
                var apiSec = credentials.TryGetValue(API_CREDENTIAL_KEY, out var apiSecValue);

                //// Validate that Client Id was provided, and that it is a valid Guid string
                if (!cid || string.IsNullOrEmpty(cidValue))
                {
                    throw new ArgumentException("cid credential required", nameof(credentials));
                }

                // Validate that the value being used for the cid is a proper formatted Guid
                if (!Guid.TryParseExact(cidValue, "D", out Guid tempclientId))
                {
                    throw new ArgumentException("CID credential needs to be a hyphen-separated GUID.");
                }

                //// Validate that the API secret was provided
                if (!apiSec || string.IsNullOrEmpty(apiSecValue))
                {
                    throw new ArgumentException("apiSec credential required", nameof(credentials));
                }

                //// Validate that Property Id was provided
                if (!tid || string.IsNullOrEmpty(tidValue))
                {
                    throw new ArgumentException("tid credential required", nameof(credentials));
                }

                this._args = providerArgs;

                var gaPlatformProvider = new GoogleAnalyticsPlatformProvider
                {
                    UserAgent = "Mozilla/5.0 (" + providerArgs.OsVersion + "; WOW64; Trident/7.0; rv:11.0) like Gecko",
                    UserLanguage = CultureInfo.CurrentUICulture.Name,
                    ViewPortResolution = new Dimensions(providerArgs.ViewPortWidth, providerArgs.ViewPortHeight),
                    ScreenResolution = new Dimensions(providerArgs.ScreenResolutionWidth, providerArgs.ScreenResolutionHeight),
                    AnonymousClientId = cidValue,
                    MeasurementId = tidValue,
                    OSCountryName = this.OSCountryName,
                    PlatformName = this.PlatformName,
                    APISec = apiSecValue,
                    IsDebug = this.EnableValidationServer
                };

                this._trackerManager = new GoogleAnalyticsApplicationManager(gaPlatformProvider, this.Trace);
                this._trackerManager.IsSecure = providerArgs.IsSecure;
                // The tracker is created from the manager and then filled from providerArgs. The
                // client id is the validated cid.
                this._tracker = this._trackerManager.CreateTracker(tidValue);
                this._tracker.AppId = providerArgs.AppId;
                this._tracker.AppName = providerArgs.AppName;
                this._tracker.AppVersion = providerArgs.AppVersion;
                this._tracker.AnonymizeIP = providerArgs.IsAnonymizedIpEnabled;
                this._tracker.ViewportSize = new Dimensions(providerArgs.ViewPortWidth, providerArgs.ViewPortHeight);
                this._tracker.ScreenResolution = new Dimensions(providerArgs.ScreenResolutionWidth, providerArgs.ScreenResolutionHeight);
                this._tracker.ClientId = cidValue;
                this._trackerManager.AppOptOut = false;

                this._analyticsQueueFactory = new Internal.AnalyticQueueFactory(this._trackerManager);
                this._trackerManager.IsEnabled = true;
                // Starts on the queue for no permission, until SetAnalyticsPermission is called.
                this.SetAnalyticQueue(false);

                // registry service
                this._registryService = new WindowsRegistryService();

                // system lock helper
                this._systemLockHelper = new SystemLockHelper();

                this.IsInitialized = true;
            }
        }

        private void RunInitializationCheck()
        {
            if (!this.IsInitialized)
            {
                throw new InvalidOperationException("GoogleAnalyticsSdkProvider has not been initialized.");
            }
        }

	/// <inheritdoc/>
        public Task<bool> IsAnalyticsBlockedAsync()
        {
            return this.IsAnalyticsGloballyBlockedAsync();
        }

        /// <summary>
        /// This method should be called to set whether analytics are enabled or disabled based on end-user permission.
        /// </summary>
        /// <param name="isPermissionGiven">
        /// <see langword="true"/> indicates that the end-user has given permission, which allows Google Analytics data to be collected and reported.
        /// <see langword="false" /> indicates that the end-user has not given permission, which disallows Google Analytics data to be collected and reported.
        /// </param>
        public void SetAnalyticsPermission(bool isPermissionGiven)
        {
            this.RunInitializationCheck();
            this.SetAnalyticQueue(isPermissionGiven);
        }

        #region custom dimensions
        /// <summary>
        /// Supports setting custom dimensions for the events reported with this provider. This allows for dynamic generation of dimensions if needed.
        /// Use this method to provide custom dimension values for a specific request.
        /// </summary>
        /// <param name="eventId">
        /// An event id provided when at the time of the event. This will bind this custom value to the event/request being logged, and allow
        /// for the use of a limited set of dimensions with the events being logged.
        /// </param>
        /// <param name="dimensionName">
        /// The relevant name to use for the custom dimension. Please refer the the provider's docs for which the custom dimension are valid
        /// for custom dimensions for this provider.
        /// </param>
        /// <param name="value">
        /// The value for the dimension.
        /// </param>
        /// <param name="userScope">
        /// A value to decide on the scope to use for the value for the Google's custom dimension.
        /// </param>
        public void SetCustomDimension(string eventId, string dimensionName, string value, bool userScope)
        {
            if (userScope)
            {
                this.SetUserCustomDimension(eventId, dimensionName, value);
            }
            else
            {
                lock (this._lockObject)
                {
                    if (!this._trackingEventCustomDimensions.TryGetValue(eventId, out var dimensionCollection))
                    {
                        dimensionCollection = new List<Tuple<string, string>>();
                        this._trackingEventCustomDimensions.Add(eventId, dimensionCollection);
                    }

                    dimensionCollection.Add(new Tuple<string, string>(dimensionName, value));
                }
            }
        }

        /// <summary>
        /// Sets an event custom dimension given by its index. The index itself names the dimension;
        /// a derived provider maps indexes to its own dimension names.
        /// </summary>
        /// <param name="eventId">An event id the custom value belongs to.</param>
        /// <param name="index">The index of the custom dimension.</param>
        /// <param name="value">The value for the dimension.</param>
        public virtual void SetCustomDimension(string eventId, int index, string value)
        {
            this.SetCustomDimension(eventId, index.ToString(CultureInfo.InvariantCulture), value, false);
        }

        private void SetUserCustomDimension(string eventId, string dimensionName, string value)
        {
            lock (this._lockObject)
            {
                // Blank or whitespace values are stored as an empty string, never null.
                var sanatizedValue = string.IsNullOrWhiteSpace(value) ? string.Empty : value;
                if (!this._trackingUserCustomDimensions.TryGetValue(eventId, out var dimensionCollection))
                {
                    dimensionCollection = new List<Tuple<string, string>>();
                    this._trackingUserCustomDimensions.Add(eventId, dimensionCollection);
                }

                dimensionCollection.Add(new Tuple<string, string>(dimensionName, sanatizedValue));
            }
        }

        /// <summary>
        /// Allows a large amount of custom information data in a custom dimension for a specific event.
        /// </summary>
        /// <param name="eventId">An event id indicating the event the large custom dimension belongs to.</param>
        /// <param name="dimensionName">A dimension name whose value will be the stream of data.</param>
        /// <param name="value">An expanded data stream for preset dimensions.</param>
        public void SetLargeCustomDimension(string eventId, string dimensionName, string value)
        {
            lock (this._lockObject)
            {
                if (!this._trackingLargeCustomDimensions.TryGetValue(eventId, out var dimensionCollection))
                {
                    dimensionCollection = new List<Tuple<string, string>>();
                    this._trackingLargeCustomDimensions.Add(eventId, dimensionCollection);
                }

                dimensionCollection.Add(new Tuple<string, string>(dimensionName, value));
            }
        }
        #endregion

        #region custom metrics
        /// <summary>
        /// Supports setting custom metrics for the events reported with this provider. This allows for dynamic generation of metrics if needed.
        /// Use this method to provide custom metric values for a specific request.
        /// </summary>
        /// <param name="eventId">
        /// An event id provided when at the time of the event. This will bind this custom value to the event/request being logged, and allow
        /// for the use of a limited set of metrics with the events being logged.
        /// </param>
        /// <param name="index">
        /// The relevant index to use for the custom metric. Please refer the the provider's docs for which index numbers are valid
        /// for custom metrics for this provider.
        /// </param>
        /// <param name="metricValue">
        /// The value for the metric.
        /// </param>
        public virtual void SetCustomMetric(string eventId, int index, long metricValue)
        {
            lock (this._lockObject)
            {
                if (!this._trackingCustomMetrics.TryGetValue(eventId, out var metricCollection))
                {
                    metricCollection = new List<Tuple<int, long>>();
                    this._trackingCustomMetrics.Add(eventId, metricCollection);
                }

                metricCollection.Add(new Tuple<int, long>(index, metricValue));
            }
        }
        #endregion

        /// <summary>
        /// Retrieves the collection of event ids that have recorded event specific dimensions or metrics.
        /// </summary>
        /// <returns>A collection of event ids that have set custom event dimensions or custom event metrics.</returns>
        public async Task<string[]> GetUntrackedEventIdsAsync()
        {
            // Create a task for collecting the event ids and return its result
            return await Task.Run(() =>
            {
                lock (this._lockObject)
                {
                    if (this._trackingEventCustomDimensions.Count <= 0 && this._trackingCustomContent.Count <= 0 && this._trackingCustomMetrics.Count <= 0)
                    {
                        return Array.Empty<string>();
                    }

                    var eventIdsWithCustomDimensions = this._trackingEventCustomDimensions.Keys.Where(key => !string.IsNullOrWhiteSpace(key));
                    var eventIdsWithCustomMetrics = this._trackingCustomMetrics.Keys.Where(key => !string.IsNullOrWhiteSpace(key));
                    var untrackedEventIds = this._trackingCustomContent.Keys.Where(key => !string.IsNullOrWhiteSpace(key))
                        .Union(eventIdsWithCustomDimensions)
                        .Union(eventIdsWithCustomMetrics);

                    return untrackedEventIds.ToArray();
                }
            });
        }

        /// <summary>
        /// Set the millisecond period between dispatching stored events to the Google Analytics Service
        /// </summary>
        /// <param name="dispatchPeriod">Minimum 100 total milliseconds to dispatch the queued events.</param>
        public void SetDispatchPeriod(TimeSpan dispatchPeriod)
        {
            this.RunInitializationCheck();
            this._trackerManager.DispatchPeriod = dispatchPeriod;
        }

        /// <summary>
        /// Sets up the Google Analytics SDK Session. This method should be called to begin recording a session.
        /// </summary>
        /// <param name="isPermissionGiven">
        /// Indicates if the operating system has permission to perform tracking operations.
        /// </param>
        public void StartAnalyticsSession(bool isPermissionGiven)
        {
            // Empty since there is nothing to do here to start a session paired with GA4
        }
        #region Tracking
        /// <summary>
        /// Start to track an Event.
        /// </summary>
        /// <param name="eventId">Preset custom event id as a string</param>
        /// <param name="category">Preset event category</param>
        /// <param name="action">Preset event action</param>
        /// <param name="label">Dynamic label that should not start with Market, dynamic Ids and URLs</param>
        /// <param name="value">Dynamic value for the event</param>
        /// <returns>A task for queueing the bundled operations to track this event and send the event via the Google Analytics SDK.</returns>
        /// <exception cref="InvalidOperationException">when the Google Analytics SDK has not been initialized.</exception>
        public virtual Task TrackEvent(string eventId, string category, string action, string label, long value)
        {
            return this.TrackEvent(eventId, category, action, label, value, false);
        }

        /// <summary>
        /// Start to track an Event.
        /// </summary>
        /// <param name="eventId">Preset custom event id as a string</param>
        /// <param name="category">Preset event category</param>
        /// <param name="action">Preset event action</param>
        /// <param name="label">Dynamic label that should not start with Market, dynamic Ids and URLs</param>
        /// <param name="value">Dynamic value for the event</param>
        /// <param name="multiParamLabel">Dynamic label is multi params</param>
        /// <returns>A task for queueing the bundled operations to track this event and send the event via the Google Analytics SDK.</returns>
        /// <exception cref="InvalidOperationException">when the Google Analytics SDK has not been initialized.</exception>
        public virtual Task TrackEvent(string eventId, string category, string action, string label, long value, bool multiParamLabel)
        {
            this.RunInitializationCheck();

            // Marks the event before queueing, so SubmitTrackingData can see and clear the marker.
            if (multiParamLabel)
            {
                this._longLabelEvents.Add(eventId);
            }

            return this._analyticQueue.Value.QueueAnalytic(() => this.SendEvent(eventId, category, action, label, value, multiParamLabel));
        }

        /// <summary>
        /// Sends an event. All dimensions, metrics, and other values must be included in the Google event value object. This value should be fully built with
        /// all relevant properties before calling this method.
        /// </summary>
        /// <param name="eventId">An event id provided when at the time of the event. This will bind this custom value to the event/request being logged, and allow
        /// for the use of a limited set of custom dimensions with the events being logged.</param>
        /// <param name="category">Preset event category</param>
        /// <param name="action">Preset event action</param>
        /// <param name="label">Dynamic label that should not start with Market, dynamic Ids and URLs</param>
        /// <param name="value">Dynamic value for the event</param>
        /// <returns>A task for queueing the bundled operations to track this event and send the event via the Google Analytics SDK.</returns>
        internal Task SendEvent(string eventId, string category, string action, string label, long value, bool multiParamLabel)
        {
            Task task = Task.CompletedTask;

            // Without a category or action, no event is sent. An exception event is reported
            // instead under a fresh GUID, so no stored values attach to it, and the original
            // event's stored values are cleared.
            if ((string.IsNullOrWhiteSpace(category) || string.IsNullOrWhiteSpace(action)))
            {
                StringBuilder stringLog = new StringBuilder();
                stringLog.AppendLine(string.Format("There was an issue creating an event due to null param. Category: {0}, Action: {1}, Label: {2}", string.IsNullOrEmpty(category), string.IsNullOrEmpty(action), label));
                // Send validation issue as an exception
                this.SendExceptionEvent(Guid.NewGuid().ToString(), stringLog.ToString(), false, true);
                this.CleanUpEventId(eventId);
            }
            else
            {
                try
                {
                    task = SubmitTrackingData(eventId, EventBuilder.CreateCustomEvent(category, action, label, value, multiParamLabel));
                }
                catch (Exception ex)
                {
                    Internal.Log.Error("SendCustomEvent : Exception while sending custom event " + eventId + ex.Message);
                }
            }

            return task;
        }

        /// <summary>
        /// Sends the event even if analytics is not permitted. The data must not be individually identifiable.
        /// </summary>
        /// <param name="eventId">Preset custom event id as a string</param>
        /// <param name="category">Preset event category</param>
        /// <param name="action">Preset event action</param>
        /// <param name="label">Dynamic label that should not start with Market, dynamic Ids and URLs</param>
        /// <param name="value">Dynamic value for the event</param>
        public virtual Task ForceTrackEvent(string eventId, string category, string action, string label, long value)
        {
            this.RunInitializationCheck();
            // Always uses the permitted queue, whatever the user's permission. The event still
            // waits on the global opt-out and region result in SubmitTrackingData.
            return this._analyticsQueueFactory.GetAnalyticQueue(true).Value.QueueAnalytic(() => this.SendEvent(eventId, category, action, label, value, false));
        }

        /// <summary>
        /// Start to track an Event.
        /// </summary>
        /// <param name="eventId">Preset custom event id as a string</param>
        /// <param name="exception">A string representation of the exception to add additional information in the tracking. This may be the empty string and will always be included in the tracked exception event.</param>
        /// <param name="isFatal">A boolean indicating if the exception was fatal.</param>
        /// <returns>A task for queueing the bundled operations to track this exception event and send the event via the Google Analytics SDK.</returns>
        /// <exception cref="InvalidOperationException">When the Google Analytics SDK has not been initialized.</exception>
        public Task TrackException(string eventId, string exception, bool isFatal)
        {
            // An empty message is dropped before the initialization check, so this returns a
            // completed task even on an uninitialized provider.
            if (string.IsNullOrEmpty(exception))
            {
                Internal.Log.Error("TrackException : Exception message was empty");
                return Task.CompletedTask;
            }

            this.RunInitializationCheck();
            return this._analyticQueue.Value.QueueAnalytic(() => this.SendExceptionEvent(eventId, exception, isFatal));
        }

        /// <summary>
        /// Sends an event. All dimensions, metrics, and other values must be included in the Google event value object. This value should be fully built with
        /// all relevant properties before calling this method.
        /// </summary>
        /// <param name="eventId">An event id provided when at the time of the event. This will bind this custom value to the event/request being logged.</param>
        /// <param name="exception">A string representation of the exception to add additional information in the tracking.
        /// This may be the empty string and will always be included in the tracked exception event.</param>
        /// <param name="isFatal">A boolean indicating if the exception was fatal.</param>
        /// <param name="isValidationIssue">A boolean indicating if the exception was a validation issue.</param>
        /// <returns>A task for queueing the bundled operations to track this event and send the event via the Google Analytics SDK.</returns>
        internal virtual Task SendExceptionEvent(string eventId, string exception, bool isFatal, bool isValidationIssue = false)
        {
            // Returns null when building the event throws, not a completed task.
            Task task = null;
            try
            {
                task = this.SubmitTrackingData(eventId, EventBuilder.CreateException(exception, isFatal, isValidationIssue));
            }
            catch (Exception ex)
            {
                Internal.Log.Error("SendExceptionEvent : Exception while sending exception " + eventId + ex.Message);
            }

            return task;
        }

        /// <summary>
        /// Sends a timing event.
        /// </summary>
        /// <param name="eventId">An event id provided when at the time of the event. This will bind this custom value to the event/request being logged.</param>
        /// <param name="category">Preset event category</param>
        /// <param name="variable">Dynamic value reflecting the variable being timed</param>
        /// <param name="label">Dynamic label that should not start with Market, dynamic Ids and URLs</param>
        /// <param name="timingMilliseconds">Dynamic time in milliseconds a specific event took to complete</param>
        /// <returns>A task for queueing the bundled operations to track this event and send the event via the Google Analytics SDK.</returns>
        internal virtual Task SendTimingEvent(string eventId, string category, string variable, string label, uint timingMilliseconds)
        {
            Task task = null;
            try
            {
                task = this.SubmitTrackingData(eventId, EventBuilder.CreateTiming(category, variable, TimeSpan.FromMilliseconds(timingMilliseconds), label));
            }
            catch (Exception ex)
            {
                Internal.Log.Error("SendTimingEvent : Exception while sending timing event " + eventId + ex.Message);
            }

            return task;
        }
        #endregion

        #region Tracking Screens Views
        /// <summary>
        /// Start to track a View
        /// </summary>
        /// <param name="eventId">Dynamic event id passed to builder function.</param>
        /// <param name="view">Full view name.</param>
        /// <returns>A task for queueing the bundled operations to track this view event and send the event via the Google Analytics SDK.</returns>
        /// <exception cref="InvalidOperationException">When the Google Analytics SDK has not been initialized.</exception>
        public Task TrackView(string eventId, string view)
        {
            this.RunInitializationCheck();
            return this._analyticQueue.Value.QueueAnalytic(() => this.SendViewEvent(eventId, view));
        }

        /// <summary>
        /// Sends an event. All dimensions, metrics, and other values must be included in the Google event value object. This value should be fully built with
        /// all relevant properties before calling this method.
        /// </summary>
        /// <param name="eventId">An event id provided when at the time of the event. This will bind this custom value to the event/request being logged, and allow
        /// for the use of a limited set of custom dimensions with the events being logged.</param>
        /// <param name="view">Full view name.</param>
        /// <returns>A task for queueing the bundled operations to track this event and send the event via the Google Analytics SDK.</returns>
        internal Task SendViewEvent(string eventId, string view)
        {
            Task task = null;
            try
            {
                task = this.SubmitTrackingData(eventId, EventBuilder.CreateScreenView(view));
            }
            catch (Exception ex)
            {
                Internal.Log.Error("SendViewEvent : Exception while sending view event " + eventId + ex.Message);
            }

            return task;
        }
        #endregion

        #region Global OptOut

        /// <summary>
        /// Logs the requested global opt out value.
        /// </summary>
        /// <param name="optOut">Opt out flag for the specific Tracking ID application instance</param>
        /// <returns>Task to opt out</returns>
        private static async Task<bool> SetGlobalOptOut(bool optOut)
        {
            Internal.Log.Info(string.Format("SetGlobalOptOut: {0}", optOut));

            return await Task.FromResult(false).ConfigureAwait(false);
        }

        /// <summary>
        /// Failures while recording opt-out are swallowed so they cannot change the blocking
        /// result.
        /// </summary>
        private static async Task TrySetGlobalOptOut(bool optOut)
        {
            try
            {
                await SetGlobalOptOut(optOut).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return;
            }
        }

        private Task<bool> GetGlobalOptOut()
        {
            return this.IsAnalyticsBlockedByPolicyAsync();
        }

        /// <summary>
        /// Determine whether analytics are blocked by region policies
        /// </summary>
        /// <returns>Task determening analytics disabled</returns>
        private async Task<bool> IsAnalyticsBlockedByPolicyAsync()
        {
            var isAnalyticsBlocked = await this.IsAnalyticsPolicyBlocked().ConfigureAwait(false);

            await TrySetGlobalOptOut(isAnalyticsBlocked).ConfigureAwait(false);
            return isAnalyticsBlocked;
        }

        /// <summary>
        /// The first completed check is cached in _isGlobalOptOut for the rest of the process.
        /// Later calls return it without asking the region functions again, and before the
        /// initialization check.
        /// </summary>
        private async Task<bool> IsAnalyticsGloballyBlockedAsync()
        {
            // if already completed return the value we found first.
            if (this._isGlobalOptOut.Task.IsCompleted)
            {
                return await this._isGlobalOptOut.Task;
            }

            this.RunInitializationCheck();

            // make a call to check global opt out status time for this app session
            var optOutStatus = await this.GetGlobalOptOut().ConfigureAwait(false);
            Internal.Log.Warn(string.Format("Global OptOut: {0}", optOutStatus));

            // TrySetResult ignores a second result, so concurrent first calls cannot overwrite
            // each other.
            this._isGlobalOptOut.TrySetResult(optOutStatus);

            return optOutStatus;
        }

        /// <summary>
        /// Determine whether analytics are blocked by defined region policies
        /// </summary>
        /// <returns>Task determining compliance with local region policies</returns>
        private async Task<bool> IsAnalyticsPolicyBlocked()
        {
            var countryCode = await this._args.CountryCodeFunc.Invoke().ConfigureAwait(false);
            var isEmbargoCountry = await this._args.IsEmbargoFunc.Invoke().ConfigureAwait(false);

            return ANALYTICS_BLOCKED_COUNTRY_LIST.Contains(countryCode) | isEmbargoCountry;
        }

        /// <summary>
        /// Swaps the queue used by TrackEvent, TrackException and TrackView. The factory picks the
        /// queue by permission, and calls already queued on the earlier queue are not moved.
        /// </summary>
        private void SetAnalyticQueue(bool isPermissionGiven)
        {
            lock (this._lockObject)
            {
                this._analyticQueue = this._analyticsQueueFactory.GetAnalyticQueue(isPermissionGiven);
            }
        }

        /// <summary>
        /// Gets the flag indicating the global opt out status of the app installation instance by task completion source.
        /// </summary>
        /// <returns>True or False</returns>
        public virtual Task<bool> GlobalOptOutTask()
        {
            return this._isGlobalOptOut.Task;
        }
        #endregion

        /// <summary>
        /// Adds the stored custom values and the session to the event and sends it, unless analytics are globally opted out.
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="eventBuilder"></param>
        private async Task SubmitTrackingData(string eventId, GoogleAnalytics.EventBuilder eventBuilder)
        {
            if (await this.GlobalOptOutTask().ConfigureAwait(false))
            {
                return;
            }

            // A cross-process write lock named per Windows user is held around the session read
            // and update. It is released after the try/catch, including when sending failed.
            Guid lockHolder = await _systemLockHelper.AcquireLock(_lockName, LockType.Verbatim, default(CancellationToken), MAX_SIZE_KB_HIT_LOG_FILE).ConfigureAwait(false);
            IDictionary<string, string> userParams = new Dictionary<string, string>();
            try
            {
                // Each Add step removes the values it consumes, so stored values go out with only
                // one event.
                eventBuilder = this.AddCustomDimensions(eventId, eventBuilder);
                // User-scoped values go into userParams, not the builder. Two values with the same
                // dimension name for one event make Dictionary.Add throw, which lands in the catch
                // and clears the event's stored values.
                eventBuilder = this.AddUserCustomDimensions(eventId, userParams, eventBuilder);
                eventBuilder = this.AddLargeCustomDimensions(eventId, eventBuilder);
                eventBuilder = this.AddCustomContents(eventId, eventBuilder);
                eventBuilder = this.AddCustomMetrics(eventId, eventBuilder);

                var sessionId = this.GetSessionIdFromStore();
                var LastRequestTimeStamp = this.GetLastRequestTimeStampFromStore();
                // A new session starts when none is stored, or when more than SESSION_INTERVAL
                // minutes have passed since the last send. A missing or unreadable timestamp does
                // not count as a timeout.
                if (string.IsNullOrEmpty(sessionId) || IsTimeOut(LastRequestTimeStamp))
                {
                    var newSessionId = this.CreateSessionId();
                    Internal.Log.Info("Sending start new sessionId : " + newSessionId);

                    // A new session id is sent with the event even if saving it to the registry
                    // fails. The next event would then start yet another session.
                    eventBuilder = eventBuilder.SetNewSession(newSessionId);

                    var isSaved = this.SetSessionIdToStore(newSessionId);
                    Internal.Log.Info(string.Format("Is sessionId save? {0}", isSaved));
                }
                else
                {
                    Internal.Log.Info("Sending registered sessionId : " + sessionId);
                    eventBuilder = eventBuilder.SetNewSession(sessionId);
                }

                // The long-label marker set in TrackEvent is dropped once its event is built.
                if (this._longLabelEvents.Contains(eventId))
                {
                    this._longLabelEvents.Remove(eventId);
                }

                Internal.Log.Info("Sending event " + eventId);
                this._tracker.Send(eventBuilder.Build(eventId), userParams);
                // The timestamp is written only after Send returns, so a failed send does not
                // extend the session.
                this.SetLastRequestTimeStampToStore();
            }
            catch (Exception ex)
            {
                this.CleanUpEventId(eventId);
                Internal.Log.Error("SubmitTrackingData : Exception while submiting data " + eventId + ex.Message);
            }

            _systemLockHelper.ReleaseLock(lockHolder);
        }

        /// <summary>
        /// Add custom dimensions to the event builder
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="eventBuilder"></param>
        /// <returns>Updated event builder</returns>
        private EventBuilder AddCustomDimensions(string eventId, EventBuilder eventBuilder)
        {
            if (this._trackingEventCustomDimensions.TryGetValue(eventId, out var dimensionCollection))
            {
                // Add each custom dimension associated with the event.
                foreach (var customDimension in dimensionCollection)
                {
                    eventBuilder = eventBuilder.SetEventCustomDimension(customDimension.Item1, customDimension.Item2);
                }

                this._trackingEventCustomDimensions.Remove(eventId);
            }

            return eventBuilder;
        }

        /// <summary>
        /// Add User Custom dimensions to the event builder as Event Parameters
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="eventBuilder"></param>
        /// <returns>Updated event builder</returns>
        private EventBuilder AddUserCustomDimensions(string eventId, IDictionary<string, string> userParams, EventBuilder eventBuilder)
        {
            if (this._trackingUserCustomDimensions.TryGetValue(eventId, out var dimensionCollection))
            {
                // Add each custom dimension associated with the event.
                foreach (var customDimension in dimensionCollection)
                {
                    userParams.Add(customDimension.Item1, customDimension.Item2);
                }

                this._trackingUserCustomDimensions.Remove(eventId);
            }

            return eventBuilder;
        }

        /// <summary>
        /// Add Large Custom dimensions to the event builder
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="eventBuilder"></param>
        /// <returns>Updated event builder</returns>
        private EventBuilder AddLargeCustomDimensions(string eventId, EventBuilder eventBuilder)
        {
            if (this._trackingLargeCustomDimensions.TryGetValue(eventId, out var dimensionCollection))
            {
                // Add each custom dimension associated with the event.
                foreach (var customDimension in dimensionCollection)
                {
                    eventBuilder = eventBuilder.SetLargeCustomDimension(customDimension.Item1, customDimension.Item2);
                }

                this._trackingLargeCustomDimensions.Remove(eventId);
            }

            return eventBuilder;
        }

        /// <summary>
        ///  Add any custom content to the event builder
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="eventBuilder"></param>
        /// <returns>Update event builder</returns>
        private EventBuilder AddCustomContents(string eventId, EventBuilder eventBuilder)
        {
            if (this._trackingCustomContent.TryGetValue(eventId, out var dimensionCollection))
            {
                // Add each custom dimension associated with the event.
                foreach (var customDimension in dimensionCollection)
                {
                    eventBuilder = eventBuilder.Set(customDimension.Item1, customDimension.Item2);
                }

                this._trackingCustomContent.Remove(eventId);
            }

            return eventBuilder;
        }

        /// <summary>
        /// Add custom metrics to the event builder, each named by its index
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="eventBuilder"></param>
        /// <returns>Updated event builder</returns>
        private EventBuilder AddCustomMetrics(string eventId, EventBuilder eventBuilder)
        {
            if (this._trackingCustomMetrics.TryGetValue(eventId, out var metricCollection))
            {
                foreach (var customMetric in metricCollection)
                {
                    eventBuilder = eventBuilder.Set(customMetric.Item1.ToString(CultureInfo.InvariantCulture), customMetric.Item2.ToString(CultureInfo.InvariantCulture));
                }

                this._trackingCustomMetrics.Remove(eventId);
            }

            return eventBuilder;
        }

        /// <summary>
        /// Method to attempt to remove the eventId from our queues if the hit failed
        /// </summary>
        /// <param name="eventId">Event Id</param>
        private void CleanUpEventId(string eventId)
        {
            try
            {
                this._trackingEventCustomDimensions.Remove(eventId);
                this._trackingUserCustomDimensions.Remove(eventId);
                this._trackingLargeCustomDimensions.Remove(eventId);
                this._trackingCustomContent.Remove(eventId);
                this._trackingCustomMetrics.Remove(eventId);
                this._longLabelEvents.Remove(eventId);
            }
            catch (Exception ex)
            {
                Internal.Log.Error("Unable to remove or find " + eventId + " in tracking queues. " + ex.Message);
            }
        }

        /// <summary>
        /// Read sessionId from registry
        /// </summary>
        /// <returns>SessionId</returns>
        private string GetSessionIdFromStore()
        {
            using (IRegistryKey keyValue = this._registryService.GetOrCreateRegistryKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Settings", RegistryHive.CurrentUser, false, RegistryView.Default))
            {
                return keyValue.GetValue<string>("SessionKey", string.Empty, RegistryValueOptions.None);
            }
        }

        /// <summary>
        /// Write sessionId to registry
        /// </summary>
        /// <param name="sessionId">SessionId</param>
        /// <returns>Operation is success or not</returns>
        private bool SetSessionIdToStore(string sessionId)
        {
            try
            {
                using (IRegistryKey keyValue = this._registryService.GetOrCreateRegistryKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Settings", RegistryHive.CurrentUser, true, RegistryView.Default))
                {
                    keyValue.SetValue("SessionKey", sessionId);
                    return true;
                }
            }
            catch (Exception e)
            {
                Internal.Log.Error("SetSessionIdToStore : Exception on set sessionId" + e);
                return false;
            }
        }

        /// <summary>
        /// Get LastRequestTimeStamp from registry
        /// </summary>
        /// <returns>LastRequestTimeStamp</returns>
        private string GetLastRequestTimeStampFromStore()
        {
            // Returns null when the value is absent, which IsTimeOut treats as not timed out.
            using (IRegistryKey keyValue = this._registryService.GetOrCreateRegistryKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Settings", RegistryHive.CurrentUser, false, RegistryView.Default))
            {
                keyValue.TryGetValue("LastRequestTimeStamp", out string value, RegistryValueOptions.None);
                return value;
            }
        }

        /// <summary>
        /// Write LastRequestTimeStamp to registry
        /// </summary>
        /// <returns>Operation is success or not</returns>
        private bool SetLastRequestTimeStampToStore()
        {
            try
            {
                using (IRegistryKey keyValue = this._registryService.GetOrCreateRegistryKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Settings", RegistryHive.CurrentUser, true, RegistryView.Default))
                {
                    // Stored as Unix milliseconds text so IsTimeOut can parse it back with
                    // long.TryParse.
                    keyValue.SetValue("LastRequestTimeStamp", string.Format("{0}", new DateTimeOffset(DateTime.UtcNow).ToUnixTimeMilliseconds()));
                    return true;
                }
            }
            catch (Exception e)
            {
                Internal.Log.Error("SetSessionIdToStore : Exception on set lastRequestTimeStamp" + e);
                return false;
            }
        }

        /// <summary>
        /// Create a sessionId to GA4
        /// </summary>
        /// <returns>SessionId</returns>
        private string CreateSessionId()
        {
            long newSessionId = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeMilliseconds();
            return string.Format("{0}", newSessionId);
        }

        /// <summary>
        /// Check out if it is timeout
        /// </summary>
        /// <returns>If it is timeout</returns>
        private bool IsTimeOut(string lastRequestTimeStamp)
        {
            if (long.TryParse(lastRequestTimeStamp, out long unixtime))
            {
                DateTimeOffset lastSaveTime = DateTimeOffset.FromUnixTimeMilliseconds(unixtime);
                Internal.Log.Info(string.Format("IsTimeOut : lastSaveTime {0}", lastSaveTime));
                Internal.Log.Info(string.Format("IsTimeOut : SESSION_INTERVAL {0}", SESSION_INTERVAL));
                DateTimeOffset ExpireTime = lastSaveTime.AddMinutes(SESSION_INTERVAL);
                Internal.Log.Info(string.Format("IsTimeOut : ExpireTime {0}", ExpireTime));
                DateTimeOffset timeNow = new DateTimeOffset(DateTime.UtcNow);
                Internal.Log.Info(string.Format("IsTimeOut : timeNow {0}", timeNow));

                if (ExpireTime < timeNow)
                {
                    Internal.Log.Info("A timeout occured!");
                    return true;
                }
            }
            return false;
        }
        #region Communication Control

        /// <summary>
        /// Resuming the service manager.
        /// </summary>
        public void Resume()
        {
            this.RunInitializationCheck();
            this._trackerManager.Resume();
        }

        /// <summary>
        /// Suspends the manager in a non-blocking manner.
        /// </summary>
        /// <remarks>The manager still accepts requests to be sent, it simply stops dispatching upon calling the suspend method.</remarks>
        /// <returns>A task used when suspending the manager.</returns>
        public Task SuspendAsync()
        {
            this.RunInitializationCheck();
            return this._trackerManager.SuspendAsync();
        }

        #region MessageRequeue Stats

        /// <inheritdoc />
        public void EnableMessageRequeueStats(string countKey, string causeKey)
        {
            // Does not check initialization, so calling it before Initialize throws
            // NullReferenceException.
            this._analyticsQueueFactory.EnableMessageRequeueStats(countKey, causeKey);
        }

        /// <inheritdoc />
        public void DisableMessageRequeueStats()
        {
            this._analyticsQueueFactory.DisableMessageRequeueStats();
        }

        #endregion

        #region Hit log

        /// <summary>
        /// Initialize Hit logging for this instance
        /// </summary>
        /// <param name="logDir">Directory where to create log files</param>
        public void LogAnalyticHits(string logDir)
        {
            // Handlers are attached only when logging is currently off, so calling this again
            // while logging only moves output to the new directory and does not double-subscribe.
            if (string.IsNullOrEmpty(this._logDirectoryPath))
            {
                this.RunInitializationCheck();
                this._trackerManager.RequestSent += this.OnSentHit;
                this._trackerManager.RequestMalformed += this.OnHitMalformed;
                this._trackerManager.RequestFailed += this.OnHitFailed;

                // Both mutexes are created together, so checking one is enough.
                if (this._gaHitLogMutex == null)
                {
                    // The names sit in the Global namespace and end with the user SID. Processes
                    // of one account share a lock this way, while other accounts get their own.
                    this._gaHitLogMutex = new Mutex(false, @"Global\OmenOGH_GALib_GAHitLog_Mutex_" + _systemUser);
                    this._gaFailedHitLogMutex = new Mutex(false, @"Global\OmenOGH_GALib_GAFailedHitLog_Mutex_" + _systemUser);
                }
            }

            this._logDirectoryPath = logDir;
        }

        /// <summary>
        /// Stop Hit logging for this instance
        /// </summary>
        public void StopLoggingHits()
        {
            // Detaches the handlers and clears the path, so AppendHitToLog returns early for any
            // hit still in flight. A later LogAnalyticHits attaches the handlers again.
            this.RunInitializationCheck();
            this._trackerManager.RequestSent -= this.OnSentHit;
            this._trackerManager.RequestMalformed -= this.OnHitMalformed;
            this._trackerManager.RequestFailed -= this.OnHitFailed;

            this._gaHitLogMutex?.Dispose();
            this._gaHitLogMutex = null;

            this._gaFailedHitLogMutex?.Dispose();
            this._gaFailedHitLogMutex = null;

            this._logDirectoryPath = null;
        }

        private void OnSentHit(object sender, RequestSentArgs e)
        {
            // The SDK's event args are serialized as they are. A "HitType" field is then added, so
            // that name must not clash with a property of the args.
            JObject jSentHit = JObject.FromObject(e);
            AppendHitToLog(jSentHit, "Sent", this._gaHitLogMutex);
        }

        private void OnHitMalformed(object sender, RequestMalformedArgs e)
        {
            JObject jMalformedHit = JObject.FromObject(e);
            // Malformed hits share the sent-hit mutex and file names. Only failed hits go to the
            // "unsent" files.
            AppendHitToLog(jMalformedHit, "Malformed", this._gaHitLogMutex);
        }

        private void OnHitFailed(object sender, RequestFailedArgs e)
        {
            JObject jFailedHit = JObject.FromObject(e);
            AppendHitToLog(jFailedHit, "Failed", this._gaFailedHitLogMutex, GA_FAILED_HIT_LOG_FILE_FORMAT);
        }

        /// <summary>
        /// Generate the required JSON and add to the hit log
        /// </summary>
        /// <param name="jsonHitObject">Object to serialize to Log</param>
        /// <param name="hitType">Text message indicating the reason the hit being logged</param>
        /// <param name="fileMutex"></param>
        /// <param name="fileFormatString"></param>
        private void AppendHitToLog(JObject jsonHitObject, string hitType, Mutex fileMutex, string fileFormatString = GA_HIT_LOG_FILE_NAME_FORMAT)
        {
            if (string.IsNullOrEmpty(this._logDirectoryPath))
            {
                return;
            }

            string[] filesInLogDir = null;
            try
            {
                filesInLogDir = this.GetMatchingFiles(fileFormatString);
                string[] allLogFiles = Directory.GetFiles(this._logDirectoryPath, string.Format(fileFormatString, "*", "", "", "*"))
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();

                // Files from all days are counted, and only one is deleted per call, the first in
                // name order (names carry the date). While the count stays above
                // MAX_ARCHIVED_FILES, each later hit removes one more.
                if (allLogFiles.Length > MAX_ARCHIVED_FILES)
                {
                    Internal.Log.Info($"AppendHitToLog: Max archive files limit exceeded. Max limit: {MAX_ARCHIVED_FILES}.");
                    try
                    {
                        // delete a single oldest file to start with and eventually will reach total count of MAX_ARCHIVED_FILES (14)
                        string logDestinationPath = allLogFiles[0];
                        Internal.Log.Info("AppendHitToLog: Try to Deleting a older log file: " + logDestinationPath);
                        File.Delete(logDestinationPath);
                        Internal.Log.Info("AppendHitToLog: Deleted The log file. Success.");
                    }
                    catch (Exception ex)
                    {
                        Internal.Log.Info("AppendHitToLog: Exception while deleting file. Error: " + ex.Message);
                        // no point in proceeding further, let it return, max archive was exceeded and we attempt to delete oldest in each call
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Internal.Log.Info("AppendHitToLog: Exception while retrieving matching log files. Error: " + ex.Message);
            }

            // Add the category of hit to the log
            jsonHitObject.Add("HitType", hitType);
            string textJson = jsonHitObject.ToString(Formatting.Indented);

            string logDestFileName = string.Empty;
            try
            {
                // The named mutex is shared by every process of the same Windows account. Choosing
                // the file and writing to it happen under it, so two processes do not both start
                // or overfill the same file.
                fileMutex?.WaitOne();

                logDestFileName = this.GetRollingHitFileName(filesInLogDir, textJson.Length, fileFormatString);
                string logDestinationPath = Path.Combine(this._logDirectoryPath, logDestFileName);

                // OpenOrCreate followed by seeking to the end appends to an existing file and
                // creates a missing one.
                using (FileStream fs = new FileStream(logDestinationPath, FileMode.OpenOrCreate, FileAccess.Write))
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    fs.Seek(0, SeekOrigin.End);
                    sw.WriteLine(textJson);
                    sw.Flush();
                }
            }
            catch (Exception ex)
            {
                // Hit Logging is not primary priority. So, no need to stop CP&T.
                Internal.Log.Error("Unable to add hit to " + Path.GetFileName(logDestFileName) + " log due to " + ex.Message + ".");
            }
            finally
            {
                // This is reached only after WaitOne, or when WaitOne threw. A null mutex, because
                // logging was stopped, skips both the wait and the release.
                fileMutex?.ReleaseMutex();
            }
        }

        /// <summary>
        /// Lists today's files for the given format. The "*" passed for the {3:D3} slot is a
        /// string, and the D3 specifier does not apply to strings, so the pattern becomes, for
        /// example, "hits_250102.*.txt" and matches every counter for the day.
        /// </summary>
        private string[] GetMatchingFiles(string fileFormatString = GA_HIT_LOG_FILE_NAME_FORMAT)
        {
            DateTime currentDateTime = DateTime.Now;
            // The year uses two digits. For example, 2025 becomes 25, and the D2 month and day
            // fields pad single digits, so January 2 gives "250102".
            int yy = currentDateTime.Year % 100;
            return Directory.GetFiles(this._logDirectoryPath, string.Format(fileFormatString, yy, currentDateTime.Month, currentDateTime.Day, "*"));
        }

        /// <summary>
        /// Chooses the file the next hit is appended to. The file with today's highest counter is
        /// reused while it stays within MAX_SIZE_KB_HIT_LOG_FILE once the new text is added.
        /// Otherwise a file with the next counter is named. With no files, or a failed listing,
        /// counter 000 is used.
        /// </summary>
        private string GetRollingHitFileName(string[] filesInLogDir, int newDataSize = 0, string fileFormatString = GA_HIT_LOG_FILE_NAME_FORMAT)
        {
            DateTime currentDateTime = DateTime.Now;
            int yy = currentDateTime.Year % 100;

            string fileName;
            if (filesInLogDir == null || filesInLogDir.Length == 0)
            {
                fileName = string.Format(fileFormatString, yy, currentDateTime.Month, currentDateTime.Day, 0);
            }
            else
            {
                // The highest counter is searched for rather than taking the last entry, because
                // Directory.GetFiles does not promise any order.
                int latestFileCounter = 0;
                int NNNValue = GetHitLogFileNNNValue(filesInLogDir[0]);
                for (int i = 1; i < filesInLogDir.Length; i++)
                {
                    int nextNNN = GetHitLogFileNNNValue(filesInLogDir[i]);
                    if (nextNNN > NNNValue)
                    {
                        latestFileCounter = i;
                        NNNValue = nextNNN;
                    }
                }

                string latestFile = filesInLogDir[latestFileCounter];
                FileInfo fileInfo = new FileInfo(latestFile);
                // size rounded up to whole KB
                if ((fileInfo.Length + newDataSize + 1023) / 1024 <= MAX_SIZE_KB_HIT_LOG_FILE)
                {
                    fileName = Path.GetFileName(latestFile);
                }
                else
                {
                    // The new counter comes only from the highest existing one, so a file with a
                    // lower counter is never picked again.
                    NNNValue++;
                    fileName = string.Format(fileFormatString, yy, currentDateTime.Month, currentDateTime.Day, NNNValue);
                }
            }

            return fileName;
        }

        /// <summary>
        /// Returns the number between the first two dots of the string it is given, or -1 when
        /// there are fewer than two dots or that text is not a non-negative integer. For example,
        /// "hits_250102.003.txt" gives 3 and "hits_250102.txt" gives -1. It scans the whole string
        /// passed in, so any dots before the file name are counted too.
        /// </summary>
        private static int GetHitLogFileNNNValue(string filename)
        {
            int firstDot = -1;
            int secondDot = -1;
            // Stops after the second dot. Each dot shifts the previous position into firstDot, so
            // at the end firstDot and secondDot bracket the counter.
            for (int i = 0, dotIdx = 0; i < filename.Length && dotIdx < 2; i++)
            {
                if (filename[i] == '.')
                {
                    firstDot = secondDot;
                    secondDot = i;
                    dotIdx++;
                }
            }

            // A value of -1 here means fewer than two dots were seen, so there is no counter to
            // read.
            if (firstDot == -1)
            {
                return -1;
            }

            int nnn;
            nnn = int.TryParse(filename.Substring(firstDot + 1, secondDot - firstDot - 1), out nnn) ? nnn : -1;
            // Keeps a parsed negative value like "-5" from being treated as a valid counter.
            nnn = nnn < 0 ? -1 : nnn;

            return nnn;
        }
        #endregion
        #endregion
    }
}
