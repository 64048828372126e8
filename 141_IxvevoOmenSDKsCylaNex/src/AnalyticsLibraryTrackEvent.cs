/*
 * Entry point that creates a fresh builder for each analytics call and wires it to the shared
 * tracking service and its provider. The Set...Analytics methods return builders already holding a
 * new item, so callers can chain custom dimensions and a send; TrackView and
 * SetCurrentViewAndTrackView run that chain themselves, updating the service's CurrentView before
 * sending with the module as a custom dimension. TrackException bypasses the builders and calls
 * the service directly.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using Ixvevo.Omen.SDKs.CylaNex.AnalyticsBuilder;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using System;
using System.Threading.Tasks;

namespace Ixvevo.Omen.SDKs.CylaNex
{
    public class AnalyticsLibraryTrackEvent : IAnalyticsLibraryTrackEvent
    {
        private readonly Lazy<IAnalyticsTrackingService> _analyticsLibrary;
        private readonly IAnalyticsProvider _analyticsProvider;
        private const int UNKNOWN = 0;

        public AnalyticsLibraryTrackEvent(Lazy<IAnalyticsTrackingService> analyticsLibrary)
        {
            _analyticsLibrary = analyticsLibrary;
            // Reading Value here creates the tracking service immediately, so creation isn't
            // deferred past construction, and the provider is fetched once and shared by every
            // builder this instance makes.
            _analyticsProvider = _analyticsLibrary.Value.GetAnalytics();
        }

        public ITimingAnalyticsBuilder SetTimingAnalytics(string category, string action, string label,
           uint trackingTimeMillisecond)
        {
            var timingAnalyticsBuilder = new TimingAnalyticsBuilder(_analyticsProvider, _analyticsLibrary.Value);
            return timingAnalyticsBuilder.Timing(category, action, label, trackingTimeMillisecond);
        }

        public IErrorAnalyticsBuilder SetErrorAnalytics(string exceptionMessage, bool isFatal = false)
        {
            return new ErrorAnalyticsBuilder(_analyticsProvider, _analyticsLibrary.Value)
                .Error(exceptionMessage, isFatal);
        }

        public IEventAnalyticsBuilder SetEventAnalytics(string category, string action,
            string label, long value)
        {
            return new EventAnalyticsBuilder(_analyticsProvider, _analyticsLibrary.Value)
                .Event(category, action, label, value);
        }

        public IEventAnalyticsBuilder SetEventAnalytics(string category, string action,
            string label)
        {
            return new EventAnalyticsBuilder(_analyticsProvider, _analyticsLibrary.Value)
                .Event(category, action, label);
        }

        public IViewAnalyticsBuilder SetViewAnalytics(string currentView)
        {
            return new ViewAnalyticsBuilder(_analyticsProvider, _analyticsLibrary.Value)
                .View(currentView);
        }

        public async Task TrackException(string exceptionMessage, bool isFatal = false)
        {
             await _analyticsLibrary.Value.TrackException(exceptionMessage, isFatal);
        }

        public async Task SetCurrentViewAndTrackView(string moduleName, string currentView)
        {
            // Both arguments are checked before CurrentView changes, so a rejected call leaves the
            // service's view state untouched.
            if (string.IsNullOrEmpty(moduleName))
                throw new ArgumentException("Invalid Module.", nameof(moduleName));
            if (string.IsNullOrEmpty(currentView))
                throw new ArgumentException("Invalid View.", nameof(currentView));

            _analyticsLibrary.Value.CurrentView = currentView;

            // The module dimension is keyed to the id View just generated, and SendAsync then
            // tracks the view under that id.
            await SetViewAnalytics(currentView)
               .SetModuleCustomDimension(moduleName)
               .SendAsync()
               .ConfigureAwait(false);
        }

        public async Task TrackView(string moduleName, string viewName = "", bool isCurrentView = true)
        {
            if (!string.IsNullOrEmpty(viewName))
                _analyticsLibrary.Value.CurrentView = viewName;
            else
                viewName = string.Empty;

            // A non-empty viewName becomes CurrentView first; the sent name is then always read
            // back from the service as CurrentView or PreviousView. For example TrackView(m,
            // "Home") sends Home, while TrackView(m, "", false) sends whatever PreviousView holds.
            viewName = isCurrentView ? _analyticsLibrary.Value.CurrentView : _analyticsLibrary.Value.PreviousView;

            await SetViewAnalytics(viewName)
                .SetModuleCustomDimension(moduleName)
                .SendAsync()
                .ConfigureAwait(false);
        }

        private void SetPayloadSourceRoleCustomDimension(IAnalyticsBuilder analyticsBuilder, string role)
        {
            analyticsBuilder
                .SetCustomDimension((int)AnalyticsLibraryEnums.SharedCustomDimensionNames.PayloadSourceRole, role);
        }
    }
}
