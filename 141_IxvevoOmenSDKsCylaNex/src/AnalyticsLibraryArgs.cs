/*
 * Value type bundling the provider arguments, an analytics folder path and a production flag; the
 * path and flag are readonly, but ProviderArgs can be reassigned after construction.
 */
using IXVEVO.Omen.AnalyticsTracking.Providers;

namespace Ixvevo.Omen.SDKs.CylaNex
{
    public struct AnalyticsLibraryArgs
    {
        public AnalyticsProviderArgs ProviderArgs;
        public readonly string AnalyticsFolderPath;
        public readonly bool IsProduction;

        public AnalyticsLibraryArgs(
                    AnalyticsProviderArgs providerArgs,
                    string analyticsFolderPath,
                    bool isProduction)
        {
            ProviderArgs = providerArgs;
            AnalyticsFolderPath = analyticsFolderPath;
            IsProduction = isProduction;
        }
    }
}
