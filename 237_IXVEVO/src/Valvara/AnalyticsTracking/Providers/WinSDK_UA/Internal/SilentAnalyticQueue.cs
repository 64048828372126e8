using System;
using System.Threading.Tasks;

namespace IXVEVO.Valvara.AnalyticsTracking.Providers.WinSDK_UA.Internal
{
    /// <summary>
    /// Used for silent mode: events are dropped and the requeue settings are ignored.
    /// </summary>
    internal sealed class SilentAnalyticQueue : IAnalyticQueue
    {
        #region Class Instance Members

        public SilentAnalyticQueue()
        {
        }

        #endregion
        #region IAnalyticQueue Implementation

        public void DisableMessageRequeueStats()
        {
            // Nothing to do here because this provider is not queueing Analytics
        }

        public void EnableMessageRequeueStats(string countKey, string causeKey)
        {
            // Nothing to do here because this provider is not queueing Analytics
        }

        /// <summary>
        /// The action is never invoked, so no event is built or sent.
        /// </summary>
        public async Task QueueAnalytic(Func<Task> action)
        {
            Log.Info("Skipping action");

            await Task.CompletedTask.ConfigureAwait(false);
        }

        #endregion
    }
}
