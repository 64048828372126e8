using GoogleAnalytics;
using System;
using System.Threading.Tasks;

namespace Ixvevo.Omen.SDKs.CylaNex.Internal
{
    /// <summary>
    /// Used when consent is given. It runs each action immediately and puts failed or rejected hits
    /// back in the queue.
    /// </summary>
    internal sealed class DispatchAnalyticQueue : IAnalyticQueue
    {
        private readonly ServiceManager _serviceManager;
        private readonly AnalyticsEventSource _analyticsEventSource;
        public DispatchAnalyticQueue(ServiceManager serviceManager, AnalyticsEventSource analyticsEventSource)
        {
            _serviceManager = serviceManager;
            _analyticsEventSource = analyticsEventSource;
            // These handlers are never removed, so this instance lives as long as the service
            // manager does. The factory's Lazy ensures it is created only once.
            _serviceManager.HitFailed += OnPayloadFailed;
            _serviceManager.HitMalformed += OnHitMalformed;
        }

        public async Task QueueAnalytic(Func<Task> action)
        {
            await action().ConfigureAwait(false);
        }

        private void OnHitSent(object sender, HitSentEventArgs e)
        {
        }

        private void OnPayloadFailed(object sender, HitFailedEventArgs hitFailedEventArgs)
        {
            _analyticsEventSource?.Info("DispatchAnalyticQueue: OnPayloadFailed=" + hitFailedEventArgs?.Error?.Message);
            //We also need to put the payload in the queue so that when enough time has elapsed, we can send all the failed payloads
            //This mechanism is also to try to reduce the chances of losing an analytics hit, any hit gets processed only once if successful, and its discarded.
            _serviceManager.EnqueueHit(hitFailedEventArgs.Hit.Data);
        }
        private void OnHitMalformed(object sender, HitMalformedEventArgs hitMalformedEventArgs)
        {
            _analyticsEventSource?.Info($"DispatchAnalyticQueue: OnHitMalformed={hitMalformedEventArgs?.HttpStatusCode}");
            //We need to stop the unfinished hits from running in the background because 
            //We observe that malformed hits remain in queue and keep being dispatched if 
            //hit did not failed on OnHitMalformed. This may cause more exceptions later.   
            if (hitMalformedEventArgs.HttpStatusCode >= 403 &&
                hitMalformedEventArgs.HttpStatusCode != 413 &&
                hitMalformedEventArgs.HttpStatusCode != 414)
            {
                _analyticsEventSource?.Info("DispatchAnalyticQueue: OnHitMalformed resending");
                _serviceManager.EnqueueHit(hitMalformedEventArgs.Hit.Data);
            }
        }
    }
}
