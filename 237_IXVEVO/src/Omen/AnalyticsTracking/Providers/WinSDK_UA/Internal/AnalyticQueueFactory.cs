using System;
using GoogleAnalytics;

namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_UA.Internal
{
    /// <summary>
    /// Factory to create dispatch or silent analytic queues
    /// </summary>
    internal sealed class AnalyticQueueFactory
    {
        /// <summary>
        /// The service manager
        /// </summary>
        private readonly ServiceManager _serviceManager;

        /// <summary>
        /// The dispatch analytic queue
        /// </summary>
        private readonly Lazy<IAnalyticQueue> _dispatchAnalyticQueue;

        /// <summary>
        /// The silent analytic queue
        /// </summary>
        private readonly Lazy<IAnalyticQueue> _silentAnalyticQueue;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticQueueFactory"/> class.
        /// </summary>
        /// <param name="serviceManager">The service manager.</param>
        public AnalyticQueueFactory(ServiceManager serviceManager)
        {
            _serviceManager = serviceManager;

            // Both queues are lazy and created once per factory, so every permission switch
            // returns the same instance.
            _dispatchAnalyticQueue = new Lazy<IAnalyticQueue>(() => new DispatchAnalyticQueue(_serviceManager));
            // The silent queue takes no service manager, so hits queued on it have no manager to
            // be sent through.
            _silentAnalyticQueue = new Lazy<IAnalyticQueue>(() => new SilentAnalyticQueue());
        }

        /// <summary>
        /// Gets the analytic queue.
        /// </summary>
        /// <param name="isPermissionGiven">if set to <c>true</c> [is permission given].</param>
        /// <returns></returns>
        internal Lazy<IAnalyticQueue> GetAnalyticQueue(bool isPermissionGiven)
        {
            if (!isPermissionGiven)
            {
                return GetSilentAnalyticQueue();
            }

            return GetDispatchAnalyticQueue();
        }

        /// <summary>
        /// Gets the dispatch analytic queue.
        /// </summary>
        /// <returns></returns>
        private Lazy<IAnalyticQueue> GetDispatchAnalyticQueue()
        {
            return _dispatchAnalyticQueue;
        }

        /// <summary>
        /// Gets the silent analytic queue.
        /// </summary>
        /// <returns></returns>
        private Lazy<IAnalyticQueue> GetSilentAnalyticQueue()
        {
            return _silentAnalyticQueue;
        }

        /// <summary>
        /// Adds message requeue statistics to tracking events [EXPERIMENTAL]
        /// </summary>
        /// <param name="countKey">The custom dimension key used to track message requeue attempts</param>
        /// <param name="causeKey">The custom dimension key used to capture the exception that caused message requeue</param>
        public void EnableMessageRequeueStats(string countKey, string causeKey)
        {
            // Accessing Value creates the dispatch queue if it does not exist yet, even while
            // permission is not given.
            _dispatchAnalyticQueue.Value.EnableMessageRequeueStats(countKey, causeKey);
        }

        /// <summary>
        /// Removes message requeue statistics from tracking events
        /// </summary>
        public void DisableMessageRequeueStats()
        {
            _dispatchAnalyticQueue.Value.DisableMessageRequeueStats();
        }

    }



}
