/*
 * Static helpers that route module analytics to the service registered in AnalyticsLocator, so
 * SetAnalyticsService must run before any of them. Event and view builders come from the service's
 * AnaLibTrackEvent wrappers, while the plain calls go to the service's own methods. Helpers that
 * take a trackId replace a null or empty one with a new GUID. The combined helpers set all pending
 * dimensions under one fresh GUID before tracking with it, which ties them to that hit.
 */
using System;
using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Logger;

namespace IXVEVO.Omen.Core.Analytics.Infrastructure
{
    public abstract class ModuleAnalyticsBase
    {

        /// <summary>
        /// Zero for callers that have no numeric value, the same as the default value in the
        /// builder helpers.
        /// </summary>
        public const long UNKNOWN = 0;

        /// <summary>
        /// AnaLibTrackEvent is null when its wrapper failed to build, and this call then throws;
        /// the anonymous variant uses ?. and returns null when no anonymous wrapper exists, so its
        /// callers must check for null.
        /// </summary>
        public static IEventAnalyticsBuilder GetOrCreateBuilder(string category, string action, string label, long value = 0)
        {
            return AnalyticsLocator.AnalyticsService.AnaLibTrackEvent.SetEventAnalytics(category,action, label, value);
        }
        public static IEventAnalyticsBuilder GetOrCreateAnonymousBuilder(string category, string action, string label, long value = 0)
        {
            return AnalyticsLocator.AnalyticsService.AnonymousAnaLibTrackEvent?.SetEventAnalytics(category, action, label, value);
        }

        /// <summary>
        /// Defaults the module name to /Shell; the cast assumes SetCustomDimension returns an event
        /// builder and throws InvalidCastException otherwise.
        /// </summary>
        public static IEventAnalyticsBuilder SetModuleCustomDimension(IEventAnalyticsBuilder builder, string moduleName = "/Shell")
        {
            return (IEventAnalyticsBuilder)builder.SetCustomDimension((int)SharedAnalyticsEnums.CustomDimensionNames.ModuleName, moduleName);
        }

        public static void SetCustomDimension(string trackId, int customDimension, string customDimensionValue,bool forceSetCustomDimensionWhenLoading = false)
        {
            trackId = string.IsNullOrEmpty(trackId) ? Guid.NewGuid().ToString() : trackId;
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, customDimension, customDimensionValue, forceSetCustomDimensionWhenLoading);
        }

        public static IAnalyticsBuilder SetCustomDimension(IEventAnalyticsBuilder builder, int cdIndex, string cdValue)
        {
            return (IEventAnalyticsBuilder)builder.SetCustomDimension(cdIndex, cdValue);
        }

        /// <summary>
        /// Dimensions are set first so they are registered under trackId before the event with that
        /// id is tracked; a null customDimensions tracks the event alone.
        /// </summary>
        public static void SetCustomDimensionsAndTrackEvent(string category, string action, string label, long value, CustomDimensionsForSingleCall customDimensions, bool doForceTrack = false)
        {
            string trackId = Guid.NewGuid().ToString();
            customDimensions?.SetCustomDimensionsForEvent(trackId);
            TrackEvent(trackId, category, action, label, value, doForceTrack);
        }

        public static void SetCustomDimensionsAndTrackView(string viewName, CustomDimensionsForSingleCall customDimensions, bool doForce = false)
        {
            // Same order as for events, with the view sent through TrackViewWithTrackId under the
            // shared id.
            string trackId = Guid.NewGuid().ToString();
            customDimensions?.SetCustomDimensionsForEvent(trackId);
            TrackViewWithTrackId(trackId, viewName);
        }

        protected static Task GetAnalyticsViewTask(string moduleName, string currentView)
        {
            // Returns the wrapper's task, so the caller can await the view hit, unlike
            // TrackViewWithTrackId.
            return AnalyticsLocator.AnalyticsService.AnaLibTrackEvent.SetCurrentViewAndTrackView(moduleName, currentView);
        }

        protected static IViewAnalyticsBuilder SetViewAnalytics(string currentView)
        {
            return AnalyticsLocator.AnalyticsService.AnaLibTrackEvent.SetViewAnalytics(currentView);
        }

        public static Task TrackView(string moduleName, string viewName = "", bool isCurrentView = true)
        {
            // Goes through the wrapper and returns its task, whereas TrackViewWithTrackId calls
            // the service's TrackView, which queues the work and returns at once.
            return AnalyticsLocator.AnalyticsService.AnaLibTrackEvent.TrackView(moduleName, viewName,isCurrentView);
        }

        public static void TrackViewWithTrackId(string trackId, string viewData)
        {
            trackId = string.IsNullOrEmpty(trackId) ? Guid.NewGuid().ToString() : trackId;
            AnalyticsLocator.AnalyticsService.TrackView(trackId, viewData);
        }

        public static void TrackEvent(string trackId, string category, string action, string label, long value, bool forceTrackingEventWhenLoading = false)
        {
            // An empty trackId gets a fresh GUID, so each such call becomes its own hit with no
            // dimensions set beforehand.
            trackId = string.IsNullOrEmpty(trackId) ? Guid.NewGuid().ToString() : trackId;
            AnalyticsLocator.AnalyticsService.TrackEvent(trackId, category, action, label, value, forceTrackingEventWhenLoading);
        }

        public static void TrackEvent(string category, string action, string label, long value, bool forceTrackingEventWhenLoading = false)
        {
            // Always generates a new GUID, so dimensions set earlier under another id are not tied
            // to this event.
            TrackEvent(Guid.NewGuid().ToString(), category, action, label, value, forceTrackingEventWhenLoading);
        }

        public static void TrackException(string exception, bool isFatal = false)
        {
            AnalyticsLocator.AnalyticsService.TrackException(exception, isFatal);
        }

        public static void AddToTotalModules(string name)
        {
            // The module helpers discard the bool returned by the Add calls.
            AnalyticsLocator.AnalyticsService.AddToTotalModules(name);
        }

        public static void AddToLoadedModules(string name)
        {
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(name);
        }

        public static void RemoveFromTotalModules(string name)
        {
            AnalyticsLocator.AnalyticsService.RemoveFromTotalModules(name);
        }

        public static void RemoveFromLoadedModules(string name)
        {
            AnalyticsLocator.AnalyticsService.RemoveFromLoadedModules(name);
        }
    }
}
