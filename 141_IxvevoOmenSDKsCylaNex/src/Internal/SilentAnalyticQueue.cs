/*
 * Takes the place of the dispatching queue when permission is absent: QueueAnalytic logs "Skipping
 * action" and never invokes the passed action, so nothing is sent.
 */
using System;
using System.Threading.Tasks;

namespace Ixvevo.Omen.SDKs.CylaNex.Internal
{
    internal sealed class SilentAnalyticQueue : IAnalyticQueue
    {
        private readonly AnalyticsEventSource _eventSource;
        public SilentAnalyticQueue(AnalyticsEventSource eventSource)
        {
            _eventSource = eventSource;
        }
        public async Task QueueAnalytic(Func<Task> action)
        {
            _eventSource.Info("Skipping action");
            await Task.CompletedTask.ConfigureAwait(false);
        }
    }
}
