/*
 * Builds and sends one error record: Error creates an ExceptionItem with a fresh GUID id,
 * SetCustomDimension attaches dimensions to that id in the tracking service, and SendAsync or
 * ForceSendAsync hands the id, message and fatal flag to the service. Error must run first, since
 * the send methods read _exceptionItem without a null check.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using Ixvevo.Omen.SDKs.CylaNex.AnalyticItems;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using System;
using System.Threading.Tasks;

namespace Ixvevo.Omen.SDKs.CylaNex.AnalyticsBuilder
{
    public class ErrorAnalyticsBuilder : IErrorAnalyticsBuilder
    {
        private IAnalyticsProvider _analyticsProvider;
        private IAnalyticsTrackingService _analyticsLibrary;
        private ExceptionItem _exceptionItem;

        public ErrorAnalyticsBuilder(IAnalyticsProvider analyticsProvider, IAnalyticsTrackingService analyticsLibrary)
        {
            _analyticsProvider = analyticsProvider;
            _analyticsLibrary = analyticsLibrary;
        }

        /// <summary>
        /// Each call replaces the item with a new GUID, so dimensions set before a second call stay
        /// with the old id.
        /// </summary>
        public IErrorAnalyticsBuilder Error(string exceptionMessage, bool isFatal = false)
        {
            _exceptionItem = new ExceptionItem
                {EventId = Guid.NewGuid().ToString(), ExceptionMessage = exceptionMessage, IsFatal = isFatal};

            return this;
        }

        public IAnalyticsBuilder SetCustomDimension(int index, string customDimensionValue)
        {
            // Without an item there is no id to key the dimension to, so the value is dropped
            // silently and the builder is still returned for chaining.
            if (_exceptionItem == null || string.IsNullOrEmpty(_exceptionItem.EventId))
                return this;

            _analyticsLibrary.SetCustomDimension(_exceptionItem.EventId, index, customDimensionValue, true);
            return this;
        }

        public string GetEventId()
        {
            // Returns null instead of throwing when Error hasn't been called.
            return _exceptionItem?.EventId;
        }

        public Task SendAsync()
        {
            return SendAsync(_analyticsProvider);
        }

        public Task SendAsync(IAnalyticsProvider analyticsProvider)
        {
            return _analyticsLibrary.TrackException(
                            _exceptionItem.EventId,
                            _exceptionItem.ExceptionMessage,
                            _exceptionItem.IsFatal);
        }

        public Task ForceSendAsync()
        {
            return _analyticsLibrary.ForceTrackException(
                _exceptionItem.EventId,
                _exceptionItem.ExceptionMessage,
                _exceptionItem.IsFatal);
        }
    }
}
