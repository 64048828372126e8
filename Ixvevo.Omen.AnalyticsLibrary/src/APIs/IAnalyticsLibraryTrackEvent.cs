using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;

namespace Ixvevo.Omen.AnalyticsLibrary.APIs
{
    /// <summary>
    /// Creates the builders for events and views of one tracking service.
    /// </summary>
    public interface IAnalyticsLibraryTrackEvent
    {
        IEventAnalyticsBuilder SetEventAnalytics(string category, string action, string label, long value);

        IEventAnalyticsBuilder SetEventAnalytics(string category, string action, string label);

        IViewAnalyticsBuilder SetViewAnalytics(string currentView);

        Task SetCurrentViewAndTrackView(string moduleName, string currentView);

        Task TrackView(string moduleName, string viewName = "", bool isCurrentView = true);

        Task TrackException(string exceptionMessage, bool isFatal = false);
    }
}
