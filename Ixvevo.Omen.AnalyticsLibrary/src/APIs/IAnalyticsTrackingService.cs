using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using IXVEVO.Omen.Logger.APIs;

namespace Ixvevo.Omen.AnalyticsLibrary.APIs
{
    /// <summary>
    /// One analytics library instance: keeps the view and module state and hands events, views,
    /// exceptions and custom dimensions to its provider.
    /// </summary>
    public interface IAnalyticsTrackingService
    {
        string CurrentModule { get; set; }

        /// <summary>
        /// Setting a new view moves the old one to PreviousView.
        /// </summary>
        string CurrentView { get; set; }

        string PreviousView { get; }

        ITrace Trace { get; }

        string InstallVersion { get; }

        /// <summary>
        /// Until true, events and dimensions that are not forced are held back and sent when it
        /// is set.
        /// </summary>
        bool OmenLoadingCompleted { get; set; }

        bool OptInSeen { get; set; }

        bool PermissionGiven { get; set; }

        double ScreenHeight { get; set; }

        double ScreenWidth { get; set; }

        bool AddToLoadedModules(string module);

        bool AddToTotalModules(string module);

        void RemoveFromLoadedModules(string module);

        void RemoveFromTotalModules(string module);

        HashSet<string> GetLoadedModulesCopy();

        HashSet<string> GetTotalModulesCopy();

        Task<bool> AnalyticsBlockedAsync();

        void AnalyticsOptIn(bool isPermissionGiven);

        Task<bool> Start(double width, double height, bool optIn = false);

        Task StopAsync();

        Task Close();

        IAnalyticsTrackingService EnableMessageRequeueStats(string countKey, string causeKey);

        IAnalyticsTrackingService DisableMessageRequeueStats();

        IAnalyticsProvider GetAnalytics();

        void LogExternal(string logData);

        Task LogUntrackedEventsAsync();

        void SetCustomDimension(string eventId, int index, string customDimensionValue, bool forceSetCustomDimensionWhenLoading = false);

        void SetCustomMetric(string eventId, int index, long metricValue);

        Task TrackEvent(string eventId, string category, string action, string label, long value, bool forceTrackingEventWhenLoading = false);

        Task ForceTrackEvent(string eventId, string category, string action, string label, long value);

        Task TrackException(string exceptionMessage, bool isFatal = false);

        Task TrackException(string eventId, string exceptionMessage, bool isFatal = false);

        Task ForceTrackException(string eventId, string exceptionMessage, bool isFatal = false);

        Task TrackView(string eventId, string viewData);

        Task ForceTrackView(string eventId, string viewData);

        /// <summary>
        /// Runs a tracking call; a failure is written to the trace instead of reaching the caller.
        /// </summary>
        Task TryTrack(Func<Task> trackAction);
    }
}
