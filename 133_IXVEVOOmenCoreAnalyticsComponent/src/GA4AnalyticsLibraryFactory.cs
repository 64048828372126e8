/*
 * GA4 back end for the composite factory. It creates one GA4CredentialsProvider when it is
 * constructed and hands that same instance to every normal or anonymous components factory it
 * returns, so they all share one cached client ID. GetPrimaryID blocks on the provider's
 * asynchronous lookup.
 */
using IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4;
using IXVEVO.Omen.Core.Analytics.Components;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Shared.Threading;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.SDKs.CylaNex;
using System;
using System.IO.Abstractions;

namespace IXVEVO.Omen.Core.Analytics.Components
{
    public class GA4AnalyticsLibraryFactory : IAnalyticsTrackingServiceFactory
    {
        private readonly ICredentialsProvider<GoogleAnalyticsSdkProvider> _credentialsProvider;
        private readonly IRegistryService _registryService;

        public GA4AnalyticsLibraryFactory(IRegistryService registryService, ISystemLockHelper systemLockHelper, IFileSystem fileSystem)
        {
            _registryService = registryService;
            // A single provider per library factory, so repeated component factories do not each
            // create their own client ID cache.
            _credentialsProvider = new GA4CredentialsProvider(systemLockHelper, fileSystem, registryService);
        }

        public IAnalyticsLibraryTrackEvent CreateAnalyticsLibraryTrackEvent(Lazy<IAnalyticsTrackingService> analyticsLibrary)
        {
            return new AnalyticsLibraryTrackEvent(analyticsLibrary);
        }

        public IAnalyticsComponentsFactory CreateAnalyticsComponentsFactory()
        {
            return new GA4ComponentsFactory(_credentialsProvider, _registryService);
        }

        public IAnalyticsComponentsFactory CreateAnonymousAnalyticsComponentsFactory()
        {
            return new GA4AnonymousComponentsFactory(_credentialsProvider, _registryService);
        }

        public string GetPrimaryID()
        {
            // Blocks the calling thread until the ID is ready. GetAwaiter().GetResult() rethrows
            // the original exception rather than wrapping it in an AggregateException.
            return _credentialsProvider.GetPrimaryID().GetAwaiter().GetResult();
        }
    }
}
