/*
 * Runs analytics work through one of two queues depending on whether the user gave permission. The
 * dispatch queue awaits each action and sends requests that the service manager reports as failed
 * or malformed back to it. The silent queue logs and drops every action. Each queue is created
 * lazily and at most once per factory, so callers with the same permission answer share one
 * instance. The requeue-stats settings are read by the event handlers and written by the
 * enable/disable calls, so they are guarded by a lock.
 */
using System;
using System.Threading.Tasks;
using GoogleAnalytics;

namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4.Internal
{
    internal interface IAnalyticQueue
    {
        Task QueueAnalytic(Func<Task> action);
        void EnableMessageRequeueStats(string countKey, string causeKey);
        void DisableMessageRequeueStats();
    }
    internal sealed class AnalyticQueueFactory
    {
        private readonly ServiceManager _serviceManager;
        /// <summary>
        /// Lazy so the dispatch queue, and its subscriptions to the service manager's events, exist
        /// only once something reads Value here or toggles requeue stats.
        /// </summary>
        private readonly Lazy<IAnalyticQueue> _dispatchAnalyticQueue;
        private readonly Lazy<IAnalyticQueue> _silentAnalyticQueue;

        public AnalyticQueueFactory(
            ServiceManager serviceManager
        )
        {
            _serviceManager = serviceManager;
            _dispatchAnalyticQueue = new Lazy<IAnalyticQueue>(() => new DispatchAnalyticQueue(_serviceManager));
            _silentAnalyticQueue = new Lazy<IAnalyticQueue>(() => new SilentAnalyticQueue());
        }

        /// <summary>
        /// Returns the Lazy wrapper and not the queue, so the queue is built on the caller's first
        /// Value access. Example: false yields the silent queue, whose QueueAnalytic never invokes
        /// the action.
        /// </summary>
        internal Lazy<IAnalyticQueue> GetAnalyticQueue(bool isPermissionGiven)
        {
            if (!isPermissionGiven)
            {
                return GetSilentAnalyticQueue();
            }

            return GetDispatchAnalyticQueue();
        }

        private Lazy<IAnalyticQueue> GetDispatchAnalyticQueue() => _dispatchAnalyticQueue;

        private Lazy<IAnalyticQueue> GetSilentAnalyticQueue() => _silentAnalyticQueue;

        /// <summary>
        /// Reading Value forces the dispatch queue into existence, subscribing it to the service
        /// manager, even if no permitted analytic has been queued yet.
        /// </summary>
        public void EnableMessageRequeueStats(string countKey, string causeKey) {
            _dispatchAnalyticQueue.Value.EnableMessageRequeueStats(countKey, causeKey);
        }

        public void DisableMessageRequeueStats() {
            _dispatchAnalyticQueue.Value.DisableMessageRequeueStats();
        }

    }

    internal sealed class DispatchAnalyticQueue: IAnalyticQueue
    {
        private readonly ServiceManager _serviceManager;
        private readonly object _settingsLockObject;

        /// <summary>
        /// UpdateRequeueAnalytics first reads this without the lock as a quick check, then rereads
        /// it with both keys under the lock so all three values come from one consistent state.
        /// </summary>
        private bool _isInsertingRequeueStats=false;
        private string _requeueCountKey = string.Empty;
        private string _requeueCauseKey = string.Empty;
        private const string REQUEUE_COUNT_KEY = "requeue_count";
        private const string REQUEUE_CAUSE_KEY = "requeue_cause";

        public DispatchAnalyticQueue(ServiceManager serviceManager)
        {
            _serviceManager = serviceManager;
            _settingsLockObject = new object();
            _serviceManager.RequestFailed += OnPayloadFailed;
            _serviceManager.RequestMalformed += OnHitMalformed;
        }

        public async Task QueueAnalytic(Func<Task> action)
        {
            await action().ConfigureAwait(false);
        }

        public void DisableMessageRequeueStats() {
            lock (_settingsLockObject) {
                _isInsertingRequeueStats=false;
                _requeueCauseKey = string.Empty;
                _requeueCountKey = string.Empty;
            }
        }

        /// <summary>
        /// Stores the fixed key-name constants and sets the flag inside one lock, so a handler
        /// never sees the flag set while the keys are still empty.
        /// </summary>
        public void EnableMessageRequeueStats(string countKey, string causeKey) {
            lock (_settingsLockObject) {
                _requeueCountKey = REQUEUE_COUNT_KEY;
                _requeueCauseKey = REQUEUE_CAUSE_KEY;
                _isInsertingRequeueStats = true;
            }
        }

        /// <summary>
        /// Handles RequestFailed. Requeue stats are recorded first, and any failure there is only
        /// logged. With no network available the request goes back through QueueEvent; otherwise it
        /// goes through EnqueueHit, whose exceptions are logged and swallowed rather than thrown to
        /// the event raiser.
        /// </summary>
        private void OnPayloadFailed(object sender,GoogleAnalytics.Args.RequestFailedArgs hitFailedEventArgs)
        {
            Log.Info($"DispatchAnalyticQueue: OnPayloadFailed={hitFailedEventArgs?.Error?.Message}");
            try
            {
                UpdateRequeueAnalytics(hitFailedEventArgs.Request, () => {
                    return hitFailedEventArgs?.Error?.Message;
                });
            }
            catch (Exception ex)
            {
                Log.Info($"DispatchAnalyticQueue: Exception in OnPayloadFailed > UpdateRequeueAnalytics: {ex}");
            }

            var networkState = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
            if (!networkState)
            {
                Log.Error($"DispatchAnalyticQueue: NetworkState={networkState}");
                _serviceManager.QueueEvent(hitFailedEventArgs.Request);
                Log.Error($"DispatchAnalyticQueue: QueueEvent completed. Success.");
                return;
            }
            try
            {
                if (hitFailedEventArgs is not null)
                {
                    Log.Error($"DispatchAnalyticQueue: EnqueueHit called.");
                    _serviceManager.EnqueueHit(hitFailedEventArgs.Request);
                    Log.Error($"DispatchAnalyticQueue: EnqueueHit completed. Success");
                }
            }
            catch (Exception ex)
            {
                Log.Info($"Exception in OnPayloadFailed: {ex}");
            }
        }

        /// <summary>
        /// Handles RequestMalformed. A null argument is ignored, and only status codes that
        /// ShouldRequeue accepts are enqueued again; exceptions here are not caught.
        /// </summary>
        private void OnHitMalformed(object sender, GoogleAnalytics.Args.RequestMalformedArgs hitMalformedEventArgs)
        {
            Log.Info($"DispatchAnalyticQueue: OnHitMalformed={hitMalformedEventArgs?.HttpStatusCode}");
            if (hitMalformedEventArgs is null) return;
            if (ShouldRequeue(hitMalformedEventArgs.HttpStatusCode))
            {
                Log.Info($"DispatchAnalyticQueue: OnHitMalformed resending for status code: {hitMalformedEventArgs.HttpStatusCode}");
                UpdateRequeueAnalytics(hitMalformedEventArgs.Request, () => {
                    return Convert.ToString(hitMalformedEventArgs?.HttpStatusCode);
                });
                _serviceManager.EnqueueHit(hitMalformedEventArgs.Request);
            }
        }

        /// <summary>
        /// Listed codes decide the outcome: 400, 401, 402, 408 and 503 are retried, while the
        /// second group, such as 404, 413 or 502, is dropped. Any unlisted code, for example 429 or
        /// 500, reaches the final return and is retried.
        /// </summary>
        private bool ShouldRequeue(int statusCode)
        {
            switch (statusCode)
            {
                case 400:
                case 401:
                case 402:
                case 408:
                case 503:
                    return true;
                case 403:
                case 404:
                case 405:
                case 413:
                case 414:
                case 415:
                case 416:
                case 431:
                case 451:
                case 501:
                case 502:
                case 505:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the settings under the lock into locals so the later work runs without holding
        /// the lock. The cause builder is invoked only when stats are enabled. Example: a request
        /// with SendAttempts 3 and status 400 pairs "3" with the count key and "400" with the cause
        /// key.
        /// </summary>
        private void UpdateRequeueAnalytics(GoogleAnalytics.IGA4Request request, Func<string> causeValueBuilder)
        {
            bool isInsertingRequeueStats = false;
            string requeueCountKey = string.Empty;
            string requeueCauseKey = string.Empty;

            if (_isInsertingRequeueStats) {
                lock (_settingsLockObject) {
                    isInsertingRequeueStats = _isInsertingRequeueStats;
                    requeueCountKey = _requeueCountKey;
                    requeueCauseKey= _requeueCauseKey;
                }
            }
            if (isInsertingRequeueStats) {
                var count = request.SendAttempts.ToString();
                var cause = causeValueBuilder();

                _ = new System.Collections.Generic.Dictionary<string, string>() { { requeueCountKey, count }, { requeueCauseKey, cause } };
                    
            }
        }

        /// <summary>
        /// Walks the InnerException chain from the outermost exception inward, writing one
        /// "FullTypeName: message" line per exception; a null exception gives "N/A".
        /// </summary>
        private string BuildErrorMessage(Exception ex)
        {
            if (ex is null)
            {
                return _noExceptionGivenString;
            }
            var errorMessageBuilder = new System.Text.StringBuilder();
            while (ex != null)
            {
                errorMessageBuilder.Append(ex.GetType().FullName);
                errorMessageBuilder.Append(": ");
                errorMessageBuilder.AppendLine(ex.Message);

                ex = ex.InnerException;
            }
            return errorMessageBuilder.ToString();
        }

        private static readonly string _noExceptionGivenString = "N/A";
    }

    /// <summary>
    /// Used without permission: QueueAnalytic logs and completes without running the action, and
    /// the stats toggles do nothing.
    /// </summary>
    internal sealed class SilentAnalyticQueue: IAnalyticQueue
    {
        public SilentAnalyticQueue()
        {

        }

        public void DisableMessageRequeueStats() {
        }

        public void EnableMessageRequeueStats(string countKey, string causeKey) {
        }

        public async Task QueueAnalytic(Func<Task> action)
        {
            Log.Info("Skipping action");
            await Task.CompletedTask.ConfigureAwait(false);
        }
    }
}
