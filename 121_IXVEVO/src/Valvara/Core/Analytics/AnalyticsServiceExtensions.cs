/*
 * Extension methods that give each event or view a fresh GUID hit id before handing it to
 * IAnalyticsService.
 */
using System;
using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.Core.Analytics
{
    public static class AnalyticsServiceExtensions
    {
        /// <summary>
        /// Each read returns a new GUID, so a caller reads it once and reuses it to tie several
        /// calls together.
        /// </summary>
        public static string HitId => Guid.NewGuid().ToString();

        public static void TrackEvent(this IAnalyticsService analyticsService, string category, string action, string label, long value = 0, bool isForcefullyTracked = false)
        {
            // Whitespace-only category or action also throws ArgumentNullException; label is not
            // checked.
            if (string.IsNullOrWhiteSpace(category))
            {
                throw new ArgumentNullException(nameof(category));
            }
            if (string.IsNullOrWhiteSpace(action))
            {
                throw new ArgumentNullException(nameof(action));
            }

            string eventId = AnalyticsServiceExtensions.HitId;
            if (isForcefullyTracked == true)
            {
                analyticsService.ForceTrackEvent(eventId, category, action, label, value);
                return;
            }
            analyticsService.TrackEvent(eventId, category, action, label, value);
        }

        public static void TrackView(this IAnalyticsService analyticsService, string moduleName, string viewName = "", bool isCurrentView = true)
        {
            // With isCurrentView false the previous CurrentView is tracked, e.g. CurrentView A and
            // viewName B tracks A and then holds B; an empty viewName leaves CurrentView
            // unchanged.
            string currentView = isCurrentView ? viewName : analyticsService.CurrentView;

            if (!string.IsNullOrEmpty(viewName))
            {
                analyticsService.CurrentView = viewName;
            }

            string hitId = HitId;
            analyticsService.SetCustomDimension(hitId, SharedAnalyticsEnums.CustomDimensionNames.ModuleName.ToInt(), moduleName);
            analyticsService.TrackView(hitId,currentView);
        }
    }
}
