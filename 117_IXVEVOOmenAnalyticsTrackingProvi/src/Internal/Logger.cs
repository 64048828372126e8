/*
 * Holds the process-wide trace sink; Log stays null until something assigns it.
 */
using IXVEVO.Omen.Logger.APIs;

namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4.Internal
{
    internal static class Logger
    {
        public static ITrace Log { get; set; }
    }
}
