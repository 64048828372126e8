/*
 * Holds one timing record built by Timing, which assigns a fresh GUID id, and keys custom
 * dimensions to that id in the tracking service. ForceSendAsync passes the record to
 * ForceTrackEvent, with the millisecond count in the value position. Timing must run before
 * GetEventId or ForceSendAsync, which read the item without a null check.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using Ixvevo.Omen.SDKs.CylaNex.AnalyticItems;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using System;
using System.Threading.Tasks;

namespace Ixvevo.Omen.SDKs.CylaNex.AnalyticsBuilder
{
    public class TimingAnalyticsBuilder : ITimingAnalyticsBuilder
    {
        private TimingItem _timingItem;
        private readonly IAnalyticsProvider _analyticsProvider;
        private readonly IAnalyticsTrackingService _analyticsLibrary;

        public TimingAnalyticsBuilder(IAnalyticsProvider analyticsProvider, IAnalyticsTrackingService analyticsLibrary)
        {
            _analyticsLibrary = analyticsLibrary;
            _analyticsProvider = analyticsProvider;
        }

        public ITimingAnalyticsBuilder Timing(string category, string action, string label,
            uint trackingTimeMilliseconds)
        {
            // Each call makes a new GUID, so dimensions set before a second call stay with the
            // earlier id.
            _timingItem = new TimingItem
            {
                EventId = Guid.NewGuid().ToString(),
                Category = category,
                Action = action,
                Label = label,
                TrackingTimeMilliseconds = trackingTimeMilliseconds
            };

            return this;
        }

        public IAnalyticsBuilder SetCustomDimension(int index, string customDimensionValue)
        {
            // Silent no-op without an item, since there is no id to key the dimension to; the
            // builder is still returned.
            if (_timingItem == null || string.IsNullOrEmpty(_timingItem.EventId))
                return this;

            _analyticsLibrary.SetCustomDimension(_timingItem.EventId, index, customDimensionValue, true);
            return this;
        }

        public string GetEventId()
        {
            // Throws NullReferenceException if Timing hasn't been called.
            return _timingItem.EventId;
        }

        public async Task SendAsync()
        {
            await SendAsync(_analyticsProvider);
        }

        public Task SendAsync(IAnalyticsProvider analyticsProvider)
        {
            return Task.CompletedTask;
        }

        public async Task ForceSendAsync()
        {
            await _analyticsLibrary.ForceTrackEvent(
                _timingItem.EventId,
                _timingItem.Category,
                _timingItem.Action,
                _timingItem.Label,
                _timingItem.TrackingTimeMilliseconds).ConfigureAwait(false);
        }
    }
}
