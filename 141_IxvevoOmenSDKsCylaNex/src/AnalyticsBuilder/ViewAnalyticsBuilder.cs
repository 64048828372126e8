/*
 * Builds and sends one view hit: View stores a ViewItem with a fresh GUID id and the view name,
 * SetCustomDimension keys dimensions to that id in the tracking service, and SendAsync or
 * ForceSendAsync pass id and name to TrackView or ForceTrackView. View must be called first, since
 * the other members read _viewItem without a null check.
 */
using System;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using Ixvevo.Omen.SDKs.CylaNex.AnalyticItems;
using IXVEVO.Omen.AnalyticsTracking.Providers;

namespace Ixvevo.Omen.SDKs.CylaNex.AnalyticsBuilder
{
    public sealed class ViewAnalyticsBuilder : IViewAnalyticsBuilder
    {
        private ViewItem _viewItem;

        private readonly IAnalyticsProvider _analyticsProvider;
        private readonly IAnalyticsTrackingService _analyticsLibrary;

        public ViewAnalyticsBuilder(IAnalyticsProvider analyticsProvider, IAnalyticsTrackingService analyticsLibrary)
        {
            _analyticsProvider = analyticsProvider;
            _analyticsLibrary = analyticsLibrary;
        }

        public IViewAnalyticsBuilder View(string viewName)
        {
            // ModuleName is left null; the module reaches the service only as a custom dimension,
            // as SetModuleCustomDimension does.
            _viewItem = new ViewItem {EventId = Guid.NewGuid().ToString(), ViewName = viewName};

            return this;
        }

        public IAnalyticsBuilder SetCustomDimension(int index, string customDimensionValue)
        {
            // Dropped silently when View hasn't run; the builder is still returned so chains don't
            // break.
            if (_viewItem == null || string.IsNullOrEmpty(_viewItem.EventId))
                return this;

            _analyticsLibrary.SetCustomDimension(_viewItem.EventId, index, customDimensionValue, true);
            return this;
        }

        public string GetEventId()
        {
            return _viewItem.EventId;
        }

        public async System.Threading.Tasks.Task SendAsync()
        {
            await SendAsync(_analyticsProvider);
        }

        public System.Threading.Tasks.Task SendAsync(IAnalyticsProvider analyticsProvider)
        {
            // Sends a copy of id and view name taken at send time.
            var viewItem = new ViewItem
            {
                EventId = _viewItem.EventId,
                ViewName = _viewItem.ViewName
            };

            return _analyticsLibrary.TrackView(viewItem.EventId, viewItem.ViewName);
        }

        public System.Threading.Tasks.Task ForceSendAsync()
        {
            return _analyticsLibrary.ForceTrackView(_viewItem.EventId, _viewItem.ViewName);
        }
    }
}
