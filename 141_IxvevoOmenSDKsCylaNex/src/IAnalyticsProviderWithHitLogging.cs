/*
 * Adds logging of sent, malformed and failed hits to files in a directory, and a way to stop it.
 */
namespace Ixvevo.Omen.SDKs.CylaNex
{
    public interface IAnalyticsProviderWithHitLogging : IAnalyticsProvider
    {
        void LogAnalyticHits(string logDir);
        void StopLoggingHits();
    }
}
