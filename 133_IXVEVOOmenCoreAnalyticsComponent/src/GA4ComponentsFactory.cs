/*
 * Assembles one GA4 tracking service. It reads a per-user registry flag that chooses the
 * validation server, builds a new provider adapter, starts a rolling log under the analytics
 * folder, and fetches credentials synchronously. All of these go to an AnalyticsLibrary.
 * GetCredentials is virtual so the anonymous subclass can swap in anonymous credentials while
 * every other step stays shared.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4;
using IXVEVO.Omen.Core.Analytics.Components.GA4;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Logger;
using Ixvevo.Omen.SDKs.CylaNex;
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;

namespace IXVEVO.Omen.Core.Analytics.Components
{
    public class GA4ComponentsFactory : IAnalyticsComponentsFactory
    {
        private const string LOGFILE_PREFIX = "GA4_";
        private const string GA4_VALIDATION_SERVER_KEY = "EnableGA4ValidationServer";
        protected readonly ICredentialsProvider<GoogleAnalyticsSdkProvider> _credentialsProvider;
        private readonly IRegistryService _registryService;

        public GA4ComponentsFactory(ICredentialsProvider<GoogleAnalyticsSdkProvider> credentialsProvider, IRegistryService registryService)
        {
            _credentialsProvider = credentialsProvider;
            _registryService = registryService;
        }
            
        public IAnalyticsProvider CreateNewProvider()
        {
            bool useValidationServer = false;
            // Opens the settings key under HKEY_CURRENT_USER, creating it if absent, and disposes
            // it right after the read. A missing value reads as false.
            using(IRegistryKey key = _registryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser, false, RegistryView.Default))
            {
                useValidationServer = key.GetBooleanValue(GA4_VALIDATION_SERVER_KEY, false);
            }

            return new GA4ProviderAdapter(_registryService, useValidationServer);
        }

        public virtual IReadOnlyDictionary<string, string> GetCredentials()
        {
            // Blocks on the asynchronous call, and any failure surfaces wrapped in an
            // AggregateException.
            return _credentialsProvider.GetNormalCredentialsAsync().Result;
        }

        public string GetPrimaryID()
        {
           // Same blocking pattern as GetCredentials.
           return _credentialsProvider.GetPrimaryID().Result;
        }

        public IAnalyticsTrackingService CreateAnalyticsTrackingService(AnalyticsLibraryArgs args, bool logGaHits, string logName, int maxLogKB, int maxArchiveLogFiles)
        {
            // For example, a logName of "hits.log" gives "<AnalyticsFolderPath>\GA4_hits.log".
            string logsFilePath = Path.Combine(args.AnalyticsFolderPath, $"{LOGFILE_PREFIX}{logName}");
            LogConfig logger = new LogConfig();
            // Rolls over at 10,000,000 bytes per file and keeps at most 14 files.
            logger.StartTracing(logsFilePath, maxFileSize: 10 * 1000 * 1000, maxArchivedFiles: 14);
            // Each call builds a fresh provider, so the registry flag is re-read every time a
            // service is created.
            return new AnalyticsLibrary(args, CreateNewProvider(), logger, GetCredentials(), logGaHits);
        }
    }
}
