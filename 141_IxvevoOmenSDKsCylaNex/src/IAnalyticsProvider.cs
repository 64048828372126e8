/*
 * Contract for an analytics backend. It covers lifecycle (Resume and SuspendAsync), consent and
 * blocking checks, and the dispatch period. It also covers custom dimensions, metrics and content
 * staged under an event id for the later Track call with the same id. In the implementation shown,
 * GetUntrackedEventIdsAsync reports ids that still hold staged values. The Track methods queue
 * event, exception, timing and view hits, and include forced and consent variants for events.
 */
using System;
using System.Threading.Tasks;

namespace Ixvevo.Omen.SDKs.CylaNex
{
    public interface IAnalyticsProvider
    {
        void Resume();

        Task SuspendAsync();

        Task<bool> IsAnalyticsBlockedAsync();

        void SetAnalyticsPermission(bool isPermissionGiven);

        void SetCustomDimension(string eventId, int index, string value);

        void SetCustomMetric(string eventId, int index, long metricValue);

        void SetCustomContent(string eventId, string name, string value);

        Task<string[]> GetUntrackedEventIdsAsync();

        void SetDispatchPeriod(TimeSpan dispatchPeriod);

        void StartAnalyticsSession(bool isPermissionGiven);

        Task TrackEvent(string eventId, string category, string action, string label, long value);

        Task ForceTrackEvent(string eventId, string category, string action, string label, long value);

        Task TrackEventConsent(string eventId, string category, string action, string label, long value);

        Task TrackException(string eventId, string exception, bool isFatal);

        Task TrackTiming(string eventId, string category, string variable, string label, uint timingMilliseconds);

        Task TrackView(string eventId, string view);
    }
}
