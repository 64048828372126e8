/*
 * Picks an analytic queue by permission: with permission a queue that sends through the shared
 * ServiceManager, without it a queue that only logs and drops the action. Each queue is built at
 * most once, on first Value access, and the same Lazy is returned on every call.
 */
using GoogleAnalytics;
using System;

namespace Ixvevo.Omen.SDKs.CylaNex.Internal
{
    internal sealed class AnalyticQueueFactory
    {
        private readonly ServiceManager _serviceManager;
        private readonly AnalyticsEventSource _analyticsEventSource;
        private readonly Lazy<IAnalyticQueue> _dispatchAnalyticQueue;
        private readonly Lazy<IAnalyticQueue> _silentAnalyticQueue;

        public AnalyticQueueFactory(ServiceManager serviceManager,AnalyticsEventSource analyticsEventSource)
        {
            _serviceManager = serviceManager;
            _analyticsEventSource = analyticsEventSource;
            _dispatchAnalyticQueue = new Lazy<IAnalyticQueue>(() => new DispatchAnalyticQueue(_serviceManager, _analyticsEventSource));
            _silentAnalyticQueue = new Lazy<IAnalyticQueue>(() => new SilentAnalyticQueue(_analyticsEventSource));
        }

        /// <summary>
        /// Returns the Lazy, not its Value, so building the dispatch queue, which hooks it to
        /// ServiceManager failure events, happens only once a caller reads Value.
        /// </summary>
        internal Lazy<IAnalyticQueue> GetAnalyticQueue(bool isPermissionGiven)
        {
            return isPermissionGiven ?
                   GetDispatchAnalyticQueue() : GetSilentAnalyticQueue();
        }

        private Lazy<IAnalyticQueue> GetDispatchAnalyticQueue()
        {
            return _dispatchAnalyticQueue;
        }

        private Lazy<IAnalyticQueue> GetSilentAnalyticQueue()
        {
            return _silentAnalyticQueue;
        }
    }
}
