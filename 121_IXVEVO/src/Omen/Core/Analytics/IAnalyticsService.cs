using Ixvevo.Omen.AnalyticsLibrary.APIs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Analytics
{
    /// <summary>
    /// Provides analytics functionality for tracking events, exceptions, and views.
    /// </summary>
    public interface IAnalyticsService
    {
        /// <summary>
        /// Gets the current <see cref="IAnalyticsLibraryTrackEvent"/> instance.
        /// </summary>
        IAnalyticsLibraryTrackEvent AnaLibTrackEvent { get; }

        /// <summary>
        /// Gets the anonymous <see cref="IAnalyticsLibraryTrackEvent"/> instance.
        /// </summary>
        IAnalyticsLibraryTrackEvent AnonymousAnaLibTrackEvent { get; }

        /// <summary>
        /// Gets or sets the current module.
        /// </summary>
        string CurrentModule { get; set; }

        /// <summary>
        /// Gets or sets the current view.
        /// </summary>
        string CurrentView { get; set; }

        /// <summary>
        /// Gets the version of the application.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Adds a module to the list of loaded modules.
        /// </summary>
        /// <param name="moduleName">The name of the module to add.</param>
        /// <returns>True if the module was successfully added, false otherwise.</returns>
        bool AddToLoadedModules(string moduleName);

        /// <summary>
        /// Adds a module to the list of total modules.
        /// </summary>
        /// <param name="moduleName">The name of the module to add.</param>
        /// <returns>True if the module was successfully added, false otherwise.</returns>
        bool AddToTotalModules(string moduleName);

        /// <summary>
        /// Opts in or out of analytics tracking.
        /// </summary>
        /// <param name="isPermissionGiven">Indicates whether to opt in or out of analytics tracking.</param>
        void AnalyticsOptIn(bool isPermissionGiven);

        /// <summary>
        /// Opts in or out of anonymous analytics tracking.
        /// </summary>
        /// <param name="isPermissionGiven">Indicates whether to opt in or out of anonymous analytics tracking.</param>
        void AnonymousAnalyticsOptIn(bool isPermissionGiven);

        /// <summary>
        /// Tracks an anonymous event.
        /// </summary>
        /// <param name="eventId">The ID of the event.</param>
        /// <param name="category">The category of the event.</param>
        /// <param name="action">The action performed.</param>
        /// <param name="label">The label associated with the event.</param>
        /// <param name="value">The value associated with the event.</param>
        void AnonymousTrackEvent(string eventId, string category, string action, string label, long value);

        /// <summary>
        /// Tracks an anonymous exception.
        /// </summary>
        /// <param name="message">The exception message.</param>
        void AnonymousTrackException(string message);

        /// <summary>
        /// Closes the analytics tracking and performs cleanup operations.
        /// </summary>
        /// <returns>A task representing the asynchronous close operation.</returns>
        Task Close();

        /// <summary>
        /// Creates the analytics tracking service.
        /// </summary>
        /// <param name="isBackground">Indicates whether the application is running in the background.</param>
        /// <param name="countryCodeFunc">A function to retrieve the country code.</param>
        /// <param name="isEmbargoFunc">A function to check if the embargo is enabled.</param>
        /// <param name="testMode">Indicates whether the tracking is in test mode.</param>
        /// <param name="maxFileSizeKB">The maximum size of log files in kilobytes.</param>
        /// <param name="maxArchivedFiles">The maximum number of archived log files.</param>
        void Create(bool isBackground, Func<Task<string>> countryCodeFunc, Func<Task<bool>> isEmbargoFunc,
            bool testMode = false, int maxFileSizeKB = 10_000, int maxArchivedFiles = 14);

        /// <summary>
        /// Gets the agent client ID.
        /// </summary>
        /// <returns>The agent client ID.</returns>
        string GetAgentClientID();

        /// <summary>
        /// Gets the analytics library helper instance.
        /// </summary>
        /// <returns>The analytics library helper instance.</returns>
        IAnalyticsLibraryHelper GetAnalyticsLibraryHelper();

        /// <summary>
        /// Gets a copy of the loaded modules.
        /// </summary>
        /// <returns>A copy of the loaded modules.</returns>
        HashSet<string> GetLoadedModulesCopy();

        /// <summary>
        /// Gets a copy of the total modules.
        /// </summary>
        /// <returns>A copy of the total modules.</returns>
        HashSet<string> GetTotalModulesCopy();

        /// <summary>
        /// Checks if the embargo is enabled.
        /// </summary>
        /// <returns>True if the embargo is enabled, false otherwise.</returns>
        Task<bool> IsEmbargoAsync();

        /// <summary>
        /// Removes a module from the list of loaded modules.
        /// </summary>
        /// <param name="moduleName">The name of the module to remove.</param>
        void RemoveFromLoadedModules(string moduleName);

        /// <summary>
        /// Removes a module from the list of total modules.
        /// </summary>
        /// <param name="moduleName">The name of the module to remove.</param>
        void RemoveFromTotalModules(string moduleName);

        /// <summary>
        /// Sets a custom dimension for tracking events.
        /// </summary>
        /// <param name="eventId">The ID of the event.</param>
        /// <param name="index">The index of the custom dimension.</param>
        /// <param name="customDimensionValue">The value of the custom dimension.</param>
        /// <param name="forceSetCustomDimensionWhenLoading">Indicates whether to force set the custom dimension.</param>
        void SetCustomDimension(string eventId, int index, string customDimensionValue,
            bool forceSetCustomDimensionWhenLoading = false);

        /// <summary>
        /// Sets a custom metric for tracking events.
        /// </summary>
        /// <param name="eventId">The ID of the event.</param>
        /// <param name="index">The index of the custom metric.</param>
        /// <param name="metricValue">The value of the custom metric.</param>
        void SetCustomMetric(string eventId, int index, long metricValue);

        /// <summary>
        /// Sets whether OMEN loading is completed.
        /// </summary>
        /// <param name="omenLoadingCompleted">Indicates whether OMEN loading is completed.</param>
        void SetOmenLoadingCompleted(bool omenLoadingCompleted);

        /// <summary>
        /// Sets whether the opt-in dialog has been seen.
        /// </summary>
        /// <param name="optInSeen">Indicates whether the opt-in dialog has been seen.</param>
        void SetOptInSeen(bool optInSeen);

        /// <summary>
        /// Starts the analytics tracking service.
        /// </summary>
        /// <param name="width">The width of the application.</param>
        /// <param name="height">The height of the application.</param>
        /// <param name="optIn">Indicates whether to opt in to analytics tracking.</param>
        /// <param name="isBackground">Indicates whether the application is running in the background.</param>
        /// <returns>A task representing the asynchronous start operation. The task result indicates whether the start operation was successful.</returns>
        Task<bool> Start(double width, double height, bool optIn = false, bool isBackground = false);

        /// <summary>
        /// Tracks an analytics event.
        /// </summary>
        /// <param name="eventId">The ID of the event.</param>
        /// <param name="category">The category of the event.</param>
        /// <param name="action">The action performed.</param>
        /// <param name="label">The label associated with the event.</param>
        /// <param name="value">The value associated with the event.</param>
        /// <param name="forceTrackingEventWhenLoading">Indicates whether to force tracking the event when loading.</param>
        void TrackEvent(string eventId, string category, string action, string label, long value = 0,
            bool forceTrackingEventWhenLoading = false);

        /// <summary>
        /// Forces the tracking of an analytics event.
        /// </summary>
        /// <param name="eventId">The ID of the event.</param>
        /// <param name="category">The category of the event.</param>
        /// <param name="action">The action performed.</param>
        /// <param name="label">The label associated with the event.</param>
        /// <param name="value">The value associated with the event.</param>
        void ForceTrackEvent(string eventId, string category, string action, string label, long value);

        /// <summary>
        /// Tracks an exception.
        /// </summary>
        /// <param name="exceptionMessage">The exception message.</param>
        /// <param name="isFatal">Indicates whether the exception is fatal.</param>
        void TrackException(string exceptionMessage, bool isFatal = false);

        /// <summary>
        /// Tracks a view.
        /// </summary>
        /// <param name="eventId">The ID of the event.</param>
        /// <param name="viewData">The data associated with the view.</param>
        void TrackView(string eventId, string viewData);

        /// <summary>
        /// Sends an anonymous or non-anonymous exception based on the opt-in status.
        /// </summary>
        /// <param name="analyticsOptIn">Indicates whether the user has opted in to analytics.</param>
        /// <param name="exceptionMessage">The exception message.</param>
        void SendAnonymousOrNonAnonymousTrackException(bool analyticsOptIn, string exceptionMessage);
    }
}
