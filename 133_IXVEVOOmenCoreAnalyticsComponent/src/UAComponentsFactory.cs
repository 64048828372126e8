/*
 * Assembles a Universal Analytics tracking service by creating a fresh UAProviderAdapter, starting
 * trace logging into the analytics folder, fetching credentials synchronously from the shared
 * provider, and passing all of these to AnalyticsLibrary. GetCredentials is virtual, so a subclass
 * can change which credential set the service receives.
 */
using System.Collections.Generic;
using System.IO;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_UA;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.SDKs.CylaNex;
using IXVEVO.Omen.Core.Analytics.Components.UA.ProviderAdapter;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Logger;
using IXVEVO.Shared.Threading;
using System.IO.Abstractions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;

namespace IXVEVO.Omen.Core.Analytics.Components
{
    public class UAComponentsFactory : IAnalyticsComponentsFactory
    {
        private const string ANALYTICS_EVENT_SOURCENAME = "UA";
        /// <summary>
        /// Protected so the anonymous subclass can ask the same provider for a different credential
        /// set.
        /// </summary>
        protected readonly ICredentialsProvider<GoogleAnalyticsSdkProvider> _credentialsProvider;

        public UAComponentsFactory(ICredentialsProvider<GoogleAnalyticsSdkProvider> credentialsProvider)
        {
            _credentialsProvider = credentialsProvider;
        }
        
        public IAnalyticsProvider CreateNewProvider()
        {
            return new UAProviderAdapter();
        }

        public virtual IReadOnlyDictionary<string, string> GetCredentials()
        {
            return _credentialsProvider.GetNormalCredentialsAsync().Result;
        }

        public string GetPrimaryID()
        {
            return _credentialsProvider.GetPrimaryID().Result;
        }

        public IAnalyticsTrackingService CreateAnalyticsTrackingService(AnalyticsLibraryArgs args, bool logGaHits, string logName, int maxLogKB, int maxArchiveLogFiles)
        {
            var logDestFilePath = Path.Combine(args.AnalyticsFolderPath, logName);
            var logConfig = new LogConfig();
            logConfig.StartTracing(logDestFilePath, 30d, false, false, 10000000, 14);

            return new AnalyticsLibrary(args, CreateNewProvider(), logConfig, GetCredentials(), logGaHits);
        }
    }
}
