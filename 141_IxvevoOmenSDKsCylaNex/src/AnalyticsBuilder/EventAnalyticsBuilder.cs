/*
 * Builds and sends one analytics event. Event stores a new EventItem with a fresh GUID id;
 * SetCustomDimension keys dimensions to that id in the tracking service; SendAsync logs the fields
 * through the service's Trace and calls TrackEvent, while ForceSendAsync calls ForceTrackEvent.
 * Event must be called before GetEventId or either send, which dereference the item directly.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using Ixvevo.Omen.SDKs.CylaNex.AnalyticItems;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using System;
using System.Threading.Tasks;

namespace Ixvevo.Omen.SDKs.CylaNex.AnalyticsBuilder
{
    public class EventAnalyticsBuilder : IEventAnalyticsBuilder
    {
        private readonly IAnalyticsProvider _analyticsProvider;
        private readonly IAnalyticsTrackingService _analyticsLibrary;
        private EventItem _eventItem;

        public EventAnalyticsBuilder(IAnalyticsProvider analyticsProvider, IAnalyticsTrackingService analyticsLibrary)
        {
            _analyticsLibrary = analyticsLibrary;
            _analyticsProvider = analyticsProvider;
        }

        /// <summary>
        /// value defaults to 0; each call discards the previous item and id, so dimensions keyed to
        /// the old id are not carried over.
        /// </summary>
        public IEventAnalyticsBuilder Event(string category, string action, string label, long value = 0)
        {
            _eventItem = new EventItem
            {
                EventId = Guid.NewGuid().ToString(),
                Category = category,
                Action = action,
                Label = label,
                Value = value
            };

            return this;
        }

        public IAnalyticsBuilder SetCustomDimension(int index, string customDimensionValue)
        {
            // No item means no id to key the dimension to; the call is a silent no-op that still
            // returns the builder.
            if (_eventItem == null || string.IsNullOrEmpty(_eventItem.EventId))
                return this;

            _analyticsLibrary.SetCustomDimension(_eventItem.EventId, index, customDimensionValue, true);
            return this;
        }

        public string GetEventId()
        {
            // Throws NullReferenceException if Event hasn't been called.
            return _eventItem.EventId;
        }

        public async Task SendAsync()
        {
            await SendAsync(_analyticsProvider);
        }

        public Task SendAsync(IAnalyticsProvider analyticsProvider)
        {
            // Works from a field-by-field copy of the stored item taken at send time; ModuleName
            // is not part of the copy or of the tracked call.
            var eventItem = new EventItem
            {
                EventId = _eventItem.EventId,
                Category = _eventItem.Category,
                Action = _eventItem.Action,
                Label = _eventItem.Label,
                Value = _eventItem.Value
            };

            _analyticsLibrary.Trace.Info($@"EventSendAsync - eventId: {eventItem.EventId}, category: {eventItem.Category}, action: {eventItem.Action}, label: {eventItem.Label}");

            return _analyticsLibrary.TrackEvent(
                eventItem.EventId,
                eventItem.Category,
                eventItem.Action,
                eventItem.Label,
                eventItem.Value,
                false);
        }

        public async Task ForceSendAsync()
        {
            await _analyticsLibrary.ForceTrackEvent(
                _eventItem.EventId,
                _eventItem.Category,
                _eventItem.Action,
                _eventItem.Label,
                _eventItem.Value).ConfigureAwait(false);
        }
    }
}
