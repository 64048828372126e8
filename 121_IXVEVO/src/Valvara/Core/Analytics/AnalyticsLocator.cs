/*
 * Holds one process-wide IAnalyticsService; it is null until SetAnalyticsService runs, which
 * rejects null, and a later call replaces it.
 */
using System;

namespace IXVEVO.Omen.Core.Analytics
{
    public static class AnalyticsLocator
    {
        public static IAnalyticsService AnalyticsService { get; private set; }

        public static void SetAnalyticsService(IAnalyticsService analyticsService)
        {
            AnalyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
        }
    }
}
