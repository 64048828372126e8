using System;
using System.Threading.Tasks;

namespace IXVEVO.Valvara.AnalyticsTracking.Providers.WinSDK_UA.Internal
{
    /// <summary>
    /// Lets the provider switch between sending and silently dropping events without changing
    /// callers.
    /// </summary>
    internal interface IAnalyticQueue
    {
        /// <summary>
        /// Queue an Analytic
        /// </summary>
        Task QueueAnalytic( Func<Task> action );

        /// <summary>
        /// Enable the Requeue Stats on failed events.
        /// </summary>
        void EnableMessageRequeueStats( string countKey, string causeKey );

        /// <summary>
        /// Disable Requeue Stats on failed events.
        /// </summary>
        void DisableMessageRequeueStats();
    }
}
