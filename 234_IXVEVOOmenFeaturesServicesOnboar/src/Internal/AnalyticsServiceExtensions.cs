/*
 * Thin wrappers that send privacy onboarding analytics through IAnalyticsService: the shorter
 * overload fills in the "Onboarding" category and chains to the full one, and views are tracked
 * under the fixed name "NA".
 */
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Internal
{
    internal static class AnalyticsServiceExtensions
    {
        internal static void TrackPrivacyEvent(this IAnalyticsService analyticsService, string category, string action,
            string label, long value = 0, bool isForcefullyTracked = true)
        {
            analyticsService.TrackEvent(category, action, label, value, isForcefullyTracked);
        }

        /// <summary>
        /// Every event recorded through this overload shares one category, so callers pass only
        /// action and label.
        /// </summary>
        internal static void TrackPrivacyEvent(this IAnalyticsService analyticsService, string action, string label,
            long value = 0, bool isForcefullyTracked = true)
        {
            analyticsService.TrackPrivacyEvent("Onboarding", action, label, value,
                isForcefullyTracked);
        }

        /// <summary>
        /// viewName is an empty string when no view is named.
        /// </summary>
        internal static void TrackPrivacyView(this IAnalyticsService analyticsService, string viewName = "",
            bool isCurrentView = true)
        {
            analyticsService.TrackView("NA", viewName, isCurrentView);
        }
    }
}
