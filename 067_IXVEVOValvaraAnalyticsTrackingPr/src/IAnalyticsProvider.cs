/*
 * A contract for an analytics backend. Callers pass settings, credentials and a trace to
 * Initialize. They can then suspend or resume the provider, set permission and dispatch timing,
 * attach custom dimensions and metrics to an event id, and send events, exceptions and views.
 */
using IXVEVO.Omen.Logger.APIs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AnalyticsTracking.Providers
{
    public interface IAnalyticsProvider
    {


        bool IsInitialized { get;  }

        /// <summary>
        /// Credentials arrive as a read-only string map, kept apart from the settings struct.
        /// </summary>
        void Initialize(AnalyticsProviderArgs providerArgs, IReadOnlyDictionary<string, string> credentials, ITrace trace);

        void Resume();
		Task SuspendAsync();

		Task<bool> IsAnalyticsBlockedAsync();
		void SetAnalyticsPermission(bool isPermissionGiven);
        void SetCustomDimension(string eventId, int index, string value);
        void SetCustomMetric(string eventId, int index, long metricValue);

        /// <summary>
        /// Returns event ids as an array, obtained asynchronously.
        /// </summary>
        Task<string[]> GetUntrackedEventIdsAsync();

        void SetDispatchPeriod(TimeSpan dispatchPeriod);

		void StartAnalyticsSession(bool isPermissionGiven);

        Task TrackEvent(string eventId, string category, string action, string label, long value);

        Task ForceTrackEvent(string eventId, string category, string action, string label, long value);

        Task TrackException(string eventId, string exception, bool isFatal);

        Task TrackView(string eventId, string view);

        void EnableMessageRequeueStats(string countKey, string causeKey);

        void DisableMessageRequeueStats();
    }


}
