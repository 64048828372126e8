/*
 * Adds logging of analytics hits to a directory, with a call to stop it.
 */
using IXVEVO.Omen.Logger.APIs;

namespace IXVEVO.Omen.AnalyticsTracking.Providers
{
    public interface IAnalyticsProviderWithHitLogging : IAnalyticsProvider
    {
        void LogAnalyticHits(string logDir);
        void StopLoggingHits();
    }
}
