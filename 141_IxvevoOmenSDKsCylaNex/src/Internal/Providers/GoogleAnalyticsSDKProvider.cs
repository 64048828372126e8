/*
 * Sends analytics hits through the Google Analytics SDK tracker. Each Track call builds a
 * HitBuilder and hands a submission to a queue from AnalyticQueueFactory; which queue depends on
 * the consent last set. A submission first waits for the cached global opt-out result. Then, under
 * _lockObject, it merges and removes any dimensions, metrics and content staged for the same event
 * id. It adds a new-session flag once after StartAnalyticsSession, and then sends. Optional hit
 * logging subscribes to the manager's hit events and appends JSON records to daily, size-rolled
 * files, guarded by named mutexes per account.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using GoogleAnalytics;
using Ixvevo.Omen.SDKs.CylaNex.Logging;
using Newtonsoft.Json.Linq;

namespace Ixvevo.Omen.SDKs.CylaNex.Internal.Providers
{
    internal class GoogleAnalyticsSdkProvider : IAnalyticsProvider, IAnalyticsProviderWithHitLogging
    {
        /// <summary>
        /// Country codes that IsAnalyticsPolicyBlocked treats as blocked; the HashSet makes
        /// Contains a hash lookup.
        /// </summary>
        private static readonly ICollection<string> ANALYTICS_BLOCKED_COUNTRY_LIST = new HashSet<string>();

        /// <summary>
        /// SID of the process account, appended to the mutex names so that only processes of the
        /// same account share a log lock.
        /// </summary>
        private static readonly string _systemUser = WindowsIdentity.GetCurrent().User.ToString();
        /// <summary>
        /// Static, so every provider instance in the process shares these mutexes; LogAnalyticHits
        /// creates them and StopLoggingHits disposes them.
        /// </summary>
        private static Mutex _gaHitLogMutex = null;
        private static Mutex _gaFailedHitLogMutex = null;

        private readonly AnalyticsProviderArgs _args;
        private readonly AnalyticsEventSource _analyticsEventSource;

        /// <summary>
        /// The name holds a two-digit year, month and day, then a three-digit sequence number that
        /// GetRollingHitFileName raises when the current file would exceed the size limit.
        /// </summary>
        private const string GA_HIT_LOG_FILE_NAME_FORMAT = "hits_{0}{1:D2}{2:D2}.{3:D3}.txt";
        private const string GA_FAILED_HIT_LOG_FILE_FORMAT = "unsent_{0}{1:D2}{2:D2}.{3:D3}.txt";
        /// <summary>
        /// Limit in units of 1024 bytes, compared against a rounded-up size.
        /// </summary>
        private const int MAX_SIZE_KB_HIT_LOG_FILE =  1000; //1MB - might not need to be configurable
        private readonly AnalyticQueueFactory _analyticsQueueFactory;

        private readonly TrackerManager _trackerManager;

        private readonly Tracker _tracker;

        /// <summary>
        /// Values wait here, per event id, until SubmitTrackingData for that id attaches and
        /// removes them. The inner collections are plain Lists, so every access goes through
        /// _lockObject.
        /// </summary>
        private readonly IDictionary<string, ICollection<Tuple<int, string>>> _trackingCustomDimensions;
        private readonly IDictionary<string, ICollection<Tuple<int, long>>> _trackingCustomMetrics;
        private readonly IDictionary<string, ICollection<Tuple<string, string>>> _trackingCustomContent;

        /// <summary>
        /// Replaced by SetAnalyticQueue when consent changes; Track calls read it through Value
        /// each time.
        /// </summary>
        private Lazy<IAnalyticQueue> _analyticQueue;
        /// <summary>
        /// Set by StartAnalyticsSession; the next submitted hit consumes it.
        /// </summary>
        private bool _startSession = false;

        private string _logDirectoryPath = null;

        private readonly object _lockObject = new Object();

        /// <summary>
        /// Holds the global opt-out result once IsAnalyticsGloballyBlockedAsync computes it.
        /// SubmitTrackingData awaits this task, so hits submitted before the first blocked check
        /// wait until that check completes. RunContinuationsAsynchronously keeps those waiting
        /// submissions from running inline inside TrySetResult.
        /// </summary>
        private readonly TaskCompletionSource<bool> _isGlobalOptOut =
            new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public GoogleAnalyticsSdkProvider(AnalyticsProviderArgs args, AnalyticsEventSource analyticsEventSource)
        {
            _args = args;
            _analyticsEventSource = analyticsEventSource;
            _trackingCustomDimensions = new ConcurrentDictionary<string, ICollection<Tuple<int, string>>>();
            _trackingCustomMetrics = new ConcurrentDictionary<string, ICollection<Tuple<int, long>>>();
            _trackingCustomContent = new ConcurrentDictionary<string, ICollection<Tuple<string, string>>>();

            // The user agent, language, resolutions and client id describe this device to the SDK.
            var gaPlatformProvider = new GoogleAnalyticsPlatformProvider
            {
                UserAgent = $"Mozilla/5.0 ({args.OsVersion}; WOW64; Trident/7.0; rv:11.0) like Gecko",
                UserLanguage = CultureInfo.CurrentUICulture.Name,
                ViewPortResolution = new Dimensions(args.ViewPortWidth, args.ViewPortHeight),
                ScreenResolution = new Dimensions(args.ScreenResolutionWidth, args.ScreenResolutionHeight),
                AnonymousClientId = args.ClientId
            };

            _trackerManager = new GoogleAnalyticsApplicationManager(gaPlatformProvider)
            {
                IsSecure = args.IsSecure
            };

            // One tracker per provider, created from the configured tracker id; SubmitTrackingData
            // sends every hit through it.
            _tracker = _trackerManager.CreateTracker(args.TrackerId);
            _tracker.AppId = args.AppId;
            _tracker.AppName = args.AppName;
            _tracker.AppVersion = args.AppVersion;
            _tracker.AnonymizeIP = args.IsAnonymizedIpEnabled;

            // Set defaults
            _tracker.Language = CultureInfo.CurrentUICulture.Name;
            _tracker.ViewportSize = new Dimensions(args.ViewPortWidth, args.ViewPortHeight);
            _tracker.ScreenResolution = new Dimensions(args.ScreenResolutionWidth, args.ScreenResolutionHeight);
            _tracker.ClientId = args.ClientId;
            
            // Opt-out stays off at the SDK level; blocking is applied per hit in
            // SubmitTrackingData instead.
            _trackerManager.AppOptOut = false;
            
            _analyticsQueueFactory = new AnalyticQueueFactory(_trackerManager, _analyticsEventSource);
            _trackerManager.IsEnabled = true;
            // Starts with the no-consent queue until SetAnalyticsPermission says otherwise.
            SetAnalyticQueue(false);
        }

        public Task<bool> IsAnalyticsBlockedAsync() => IsAnalyticsGloballyBlockedAsync();

        public void SetAnalyticsPermission(bool isPermissionGiven)
        {
            // Later Track calls use the new queue; submissions already handed to the old queue
            // stay there.
            SetAnalyticQueue(isPermissionGiven);
        }

        public void SetCustomDimension(string eventId, int index, string value)
        {
            // The lock covers the lookup-then-add and the List mutation, which the
            // ConcurrentDictionary alone does not make atomic. Repeated calls for the same index
            // append another pair instead of replacing it, and SubmitTrackingData applies all
            // pairs in order.
            lock (_lockObject)
            {
                if (!_trackingCustomDimensions.TryGetValue(eventId, out var dimensions))
                {
                    dimensions = new List<Tuple<int, string>>();
                    _trackingCustomDimensions.Add(eventId, dimensions);
                }

                dimensions.Add(new Tuple<int, string>(index, value));
            }
        }

        /// <summary>
        /// Same staging pattern as SetCustomDimension, for numeric metrics.
        /// </summary>
        public void SetCustomMetric(string eventId, int index, long metricValue)
        {
            lock (_lockObject)
            {
                if (!_trackingCustomMetrics.TryGetValue(eventId, out var metrics))
                {
                    metrics = new List<Tuple<int, long>>();
                    _trackingCustomMetrics.Add(eventId, metrics);
                }

                metrics.Add(new Tuple<int, long>(index, metricValue));
            }
        }

        /// <summary>
        /// Same staging pattern, for name-value parameters that are later set on the hit as raw
        /// parameters.
        /// </summary>
        public void SetCustomContent(string eventId, string name, string value)
        {
            lock (_lockObject)
            {
                if (!_trackingCustomContent.TryGetValue(eventId, out var customContentList))
                {
                    customContentList = new List<Tuple<string, string>>();
                    _trackingCustomContent.Add(eventId, customContentList);
                }

                customContentList.Add(new Tuple<string, string>(name, value));
            }
        }

        /// <summary>
        /// Returns each id that still has staged values, meaning no hit with that id has been
        /// submitted since they were set. Union removes ids that appear in more than one
        /// dictionary.
        /// </summary>
        public async Task<string[]> GetUntrackedEventIdsAsync()
        {
            lock (_lockObject)
            { 
                var hasEvents = _trackingCustomDimensions.Count > 0;
                hasEvents = hasEvents || _trackingCustomContent.Count > 0;
                hasEvents = hasEvents || _trackingCustomMetrics.Count > 0;

                // Return early if there are no events
                if (!hasEvents)
                {
                    return new string[0];
                }

                var eventIds = _trackingCustomContent.Keys.Union(_trackingCustomDimensions.Keys)
                    .Union(_trackingCustomMetrics.Keys);

                return eventIds.ToArray();
            }
        }

        public void SetDispatchPeriod(TimeSpan dispatchPeriod) => _trackerManager.DispatchPeriod = dispatchPeriod;

        /// <summary>
        /// Only raises the flag; the session starts with the next hit that SubmitTrackingData
        /// sends.
        /// </summary>
        public void StartAnalyticsSession(bool isPermissionGiven)
        {
            lock (_lockObject)
            {
                _startSession = true;
            }
        }

        /// <summary>
        /// Reads _analyticQueue without the lock, so the hit goes to whichever queue was last set.
        /// </summary>
        public Task TrackEvent(string eventId, string category, string action, string label, long value) =>
            _analyticQueue.Value.QueueAnalytic(() =>
                SubmitTrackingData(eventId, HitBuilder.CreateCustomEvent(category, action, label, value)));

        /// <summary>
        /// Takes a queue for the consent-given case from the factory on each call, so the event is
        /// queued as if consent were given, whatever SetAnalyticsPermission last set.
        /// </summary>
        public Task ForceTrackEvent(string eventId, string category, string action, string label, long value)
        {
            Lazy<IAnalyticQueue> _forcedAnalyticQueue = _analyticsQueueFactory.GetAnalyticQueue(true);
            return  _forcedAnalyticQueue.Value.QueueAnalytic(() =>
                SubmitTrackingData(eventId, HitBuilder.CreateCustomEvent(category, action, label, value)));
        }

        /// <summary>
        /// Bypasses every queue and submits directly; the opt-out wait in SubmitTrackingData still
        /// applies.
        /// </summary>
        public Task TrackEventConsent(string eventId, string category, string action, string label, long value) =>
                SubmitTrackingData(eventId, HitBuilder.CreateCustomEvent(category, action, label, value));

        public Task TrackException(string eventId, string exception, bool isFatal) => _analyticQueue.Value.QueueAnalytic(
            () => SubmitTrackingData(eventId, HitBuilder.CreateException(exception, isFatal)));

        /// <summary>
        /// The uint milliseconds are converted to a TimeSpan for the SDK timing hit.
        /// </summary>
        public Task TrackTiming(string eventId, string category, string variable, string label,
            uint timingMilliseconds) =>
            _analyticQueue.Value.QueueAnalytic(() => SubmitTrackingData(eventId,
                HitBuilder.CreateTiming(category, variable, TimeSpan.FromMilliseconds(timingMilliseconds), label)));

        public Task TrackView(string eventId, string view) => _analyticQueue.Value.QueueAnalytic(() =>
            SubmitTrackingData(eventId, HitBuilder.CreateScreenView(view)));

        private static async Task<bool> SetGlobalOptOut(bool optOut)
        {
            // Change this if we need to start implementing opt out via google
            bool success = await Task.FromResult(false).ConfigureAwait(false);
            return success;
        }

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

        private Task<bool> GetGlobalOptOut() => IsAnalyticsBlockedByPolicyAsync();

        private async Task<bool> IsAnalyticsBlockedByPolicyAsync()
        {
            bool isAnalyticsBlocked = await IsAnalyticsPolicyBlocked().ConfigureAwait(false);
            await TrySetGlobalOptOut(isAnalyticsBlocked).ConfigureAwait(false);

            return isAnalyticsBlocked;
        }

        /// <summary>
        /// After the first completed check, calls return the cached value. Concurrent first calls
        /// may each compute a result, but TrySetResult keeps only the first.
        /// </summary>
        private async Task<bool> IsAnalyticsGloballyBlockedAsync()
        {
            if(_isGlobalOptOut.Task.IsCompleted)
            {
                return await _isGlobalOptOut.Task;
            }

            bool globalOptOut = await GetGlobalOptOut().ConfigureAwait(false);
            _analyticsEventSource?.Warn($"Global OptOut: {globalOptOut}");
            _isGlobalOptOut.TrySetResult(globalOptOut);

            return globalOptOut;
        }

        /// <summary>
        /// Both delegates are always awaited. The result is blocked when the country code is in the
        /// set or the embargo flag is true.
        /// </summary>
        private async Task<bool> IsAnalyticsPolicyBlocked()
        {
            string countryCode = await _args.CountryCodeFunc().ConfigureAwait(false);
            bool isEmbargo = await _args.IsEmbargoFunc().ConfigureAwait(false);

            bool isAnalyticsBlocked = ANALYTICS_BLOCKED_COUNTRY_LIST.Contains(countryCode) | isEmbargo;
            return isAnalyticsBlocked;
        }

        private void SetAnalyticQueue(bool isPermissionGiven)
        {
            lock (_lockObject)
            {
                _analyticQueue = _analyticsQueueFactory.GetAnalyticQueue(isPermissionGiven);
            }
        }

        private async Task SubmitTrackingData(string eventId, HitBuilder hitBuilder)
        {
            // Opted-out hits are dropped, and their staged values remain in the dictionaries.
            if (await _isGlobalOptOut.Task.ConfigureAwait(false))
            {
                return;
            }

            // One lock covers draining the staged values, the session flag and the send, so two
            // hits with the same id cannot both take the same values.
            lock (_lockObject)
            {
                ICollection<Tuple<int, string>> customDimensions;
                if (_trackingCustomDimensions.TryGetValue(eventId, out customDimensions))
                {
                    foreach (Tuple<int, string> customDimension in customDimensions)
                    {
                        hitBuilder = hitBuilder.SetCustomDimension(customDimension.Item1, customDimension.Item2);
                    }

                    // Removed after use, so each staged value goes into exactly one hit.
                    _trackingCustomDimensions.Remove(eventId);
                }

                ICollection<Tuple<int, long>> customMetrics;
                if (_trackingCustomMetrics.TryGetValue(eventId, out customMetrics))
                {
                    foreach (Tuple<int, long> customMetric in customMetrics)
                    {
                        hitBuilder = hitBuilder.SetCustomMetric(customMetric.Item1, customMetric.Item2);
                    }

                    _trackingCustomMetrics.Remove(eventId);
                }

                ICollection<Tuple<string, string>> customContent;
                if (_trackingCustomContent.TryGetValue(eventId, out customContent))
                {
                    foreach (Tuple<string, string> nvpContent in customContent)
                    {
                        // Raw parameters are set by name after the dimensions and metrics.
                        hitBuilder = hitBuilder.Set(nvpContent.Item1, nvpContent.Item2);
                    }

                    _trackingCustomContent.Remove(eventId);
                }

                // Only the first hit after StartAnalyticsSession carries the new-session flag.
                if (_startSession)
                {
                    _analyticsEventSource?.Info("Sending start new session");
                    hitBuilder = hitBuilder.SetNewSession();
                    _startSession = false;
                }

                _analyticsEventSource?.Info($"Sending event {eventId}");
                _tracker.Send(hitBuilder.Build());
            }
        }

        // Resume is potentially called in a reentrant fashion on the background thread.
        public void Resume()
        {
            _trackerManager.Resume();
        }

        // Force the completion of any asynchronous tasks. For example, this might be called if the
        // service is about to enter a low power state and it wanted to block the thread to process
        // the deferral of usage data.
        public Task SuspendAsync() => _trackerManager.SuspendAsync();


        public void LogAnalyticHits(string logDir)
        {
            // register for the hit results

            if (string.IsNullOrEmpty(_logDirectoryPath))
            {
                _trackerManager.HitSent += OnSentHit;
                _trackerManager.HitMalformed += OnHitMalformed;
                _trackerManager.HitFailed += OnHitFailed;

                if (null == _gaHitLogMutex)
                {
                    // The Global\ prefix puts the names in the machine-wide namespace. The sent
                    // and failed logs use separate mutexes, so their files lock independently.
                    _gaHitLogMutex = new Mutex(false, @"Global\VelneVan_GALib_GAHitLog_Mutex_" + _systemUser);
                    _gaFailedHitLogMutex = new Mutex(false, @"Global\VelneVan_GALib_GAFailedHitLog_Mutex_" + _systemUser);
                }
            }

            _logDirectoryPath = logDir;

        }

        public void StopLoggingHits()
        {
            // Removing a handler that was never added has no effect, so this works even if logging
            // never started.
            _trackerManager.HitSent -= OnSentHit;
            _trackerManager.HitMalformed -= OnHitMalformed;
            _trackerManager.HitFailed -= OnHitFailed;

            if (null != _gaHitLogMutex)
            {
                _gaHitLogMutex.Dispose();
                _gaHitLogMutex = null;
            }

            if (null != _gaFailedHitLogMutex)
            {
                _gaFailedHitLogMutex.Dispose();
                _gaFailedHitLogMutex = null;
            }

            _logDirectoryPath = null;
        }

        private void OnSentHit(object sender, HitSentEventArgs e)
        {
            // Serializes the SDK event arguments to JSON and writes them to the daily hits log.
            JObject sentHit = JObject.FromObject(e);
            AppendHitToLog(sentHit, "Sent", _gaHitLogMutex, fileFormatString: GA_HIT_LOG_FILE_NAME_FORMAT);
        }

        private void OnHitMalformed(object sender, HitMalformedEventArgs e)
        {
            JObject sentHit = JObject.FromObject(e);
            // Malformed hits share the hits log and its mutex, told apart by the HitType field.
            AppendHitToLog(sentHit, "Malformed", _gaHitLogMutex, fileFormatString: GA_HIT_LOG_FILE_NAME_FORMAT);
        }

        private void OnHitFailed(object sender, HitFailedEventArgs e)
        {
            JObject sentHit = JObject.FromObject(e);
            // Failed hits go to the separate unsent log under its own mutex.
            AppendHitToLog(sentHit, "Failed", _gaFailedHitLogMutex, fileFormatString: GA_FAILED_HIT_LOG_FILE_FORMAT);
        }

        private void AppendHitToLog(JObject jsonHitObject, string hitType, Mutex fileMutex, string fileFormatString = GA_HIT_LOG_FILE_NAME_FORMAT)
        {
            // A handler can still run after StopLoggingHits cleared the directory; in that case
            // nothing is written.
            if (string.IsNullOrEmpty(_logDirectoryPath))
                return;

            jsonHitObject.Add("HitType", hitType);
            string hitInfo = jsonHitObject.ToString(Newtonsoft.Json.Formatting.Indented);
            string hitFilepath = string.Empty;

            try
            {
                // Held across choosing the file and appending, so that for every holder of the
                // mutex the size check and the write act as one step.
                if (null != fileMutex)
                    fileMutex.WaitOne();

                string hitLogFilename = GetRollingHitFileName(hitInfo.Length, fileFormatString);
                hitFilepath = Path.Combine(_logDirectoryPath, hitLogFilename);

                // OpenOrCreate plus the seek to the end appends to an existing file, or creates a
                // new one.
                using (FileStream fileStream = new FileStream(hitFilepath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    using (StreamWriter writer = new StreamWriter(fileStream))
                    {
                        fileStream.Seek(0, SeekOrigin.End);
                        writer.WriteLine(hitInfo);
                        writer.Flush();
                    }
                }
            }
            catch(Exception ex)
            {
                // hitFilepath is still empty if the failure happened before the path was built,
                // which leaves an empty name in the message.
                var filename = Path.GetFileName(hitFilepath);
                _analyticsEventSource?.Error($"Unable to add hit to {filename} log due to {ex.Message}.");
            }
            finally
            {
                if (null != fileMutex)
                    fileMutex.ReleaseMutex();
            }

        }

        private string GetRollingHitFileName(int newDataSize = 0, string fileFormatString = GA_HIT_LOG_FILE_NAME_FORMAT)
        {
            // The local date selects the set of files for the day.
            DateTime currentDate = DateTime.Now;

            int shortYearFormat = currentDate.Year % 100; //Convert year into 2 digit format. if 2018 then we need 18
            string hitLogFilename;
            // The string "*" ignores the D3 format, so the pattern matches every sequence number
            // of today's files in this format.
            string[] hitLogFiles = Directory.GetFiles(_logDirectoryPath, string.Format(fileFormatString, shortYearFormat, currentDate.Month, currentDate.Day, "*"));
            if (null == hitLogFiles || hitLogFiles.Length == 0)
            {
                // No file exists yet today, so numbering starts at 000.
                hitLogFilename = string.Format(fileFormatString, shortYearFormat, currentDate.Month, currentDate.Day, 0);
            }
            else
            {
                int latestIdx = 0;
                // Picks the highest sequence number. Names that cannot be parsed count as -1, and
                // on a tie the first file listed is kept.
                int latest_NNN_Value = GetHitLogFileNNNValue(Path.GetFileName(hitLogFiles[0]));
                //find latest "NNN" file
                for (int i = 1; i < hitLogFiles.Length; i++)
                {
                    int file_NNN_Value = GetHitLogFileNNNValue(Path.GetFileName(hitLogFiles[i]));
                    if (file_NNN_Value > latest_NNN_Value)
                    {
                        latestIdx = i;
                        latest_NNN_Value = file_NNN_Value;
                    }
                }

                string filePath = hitLogFiles[latestIdx];
                FileInfo info = new FileInfo(filePath);
                //we want to round up to the nearest number so we can see
                //if we are going to go over our configured size or not 
                var expectedSize = ((info.Length + newDataSize) + 1023) / 1024;
                // Example: a 1,023,000-byte file plus 2,000 new characters gives (1,025,000 +
                // 1023) / 1024 = 1001, which is over 1000, so the next sequence is used. A
                // 500,000-byte file plus 1,000 characters gives 490, so the file is reused.
                if (expectedSize > MAX_SIZE_KB_HIT_LOG_FILE)
                {
                    // The next number above the highest found; the write creates that file.
                    latest_NNN_Value++;
                    hitLogFilename = string.Format(fileFormatString, shortYearFormat, currentDate.Month, currentDate.Day, latest_NNN_Value);
                }
                else
                {
                    hitLogFilename = Path.GetFileName(filePath);
                }
            }

            return hitLogFilename;
        }

        /// <summary>
        /// Returns the text between the first and second dot, parsed as a non-negative int,
        /// otherwise -1. Example: "unsent_xxxxxx.012.txt" gives 12. A name with fewer than two
        /// dots, or with a non-numeric or negative middle part, gives -1.
        /// </summary>
        private static int GetHitLogFileNNNValue(string filename)
        {
            int indexOfFirstDotIncludingPath = -1,
                indexOfSecondDotIncludingPath = -1,
                next = 0;

            // Stops after two dots. The first-dot index takes the previous second-dot index each
            // time, so it stays -1 until a second dot is found.
            for (int i = 0; i < filename.Length && next < 2; i++)
            {
                if (filename[i] == '.')
                {
                    indexOfFirstDotIncludingPath = indexOfSecondDotIncludingPath;
                    indexOfSecondDotIncludingPath = i;
                    next++;
                }
            }

            if (-1 == indexOfFirstDotIncludingPath)
                return -1;

            string maybeInt = filename.Substring(indexOfFirstDotIncludingPath + 1, indexOfSecondDotIncludingPath - indexOfFirstDotIncludingPath - 1);

            int intMaybeInt;
            int response = int.TryParse(maybeInt, out intMaybeInt) ? intMaybeInt : -1;
            response = response < 0 ? -1 : response;

            return response;
        }
    }
}
