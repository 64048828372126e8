/*
 * Builds the Universal Analytics parts of the analytics library around one UACredentialsProvider,
 * created from the lock helper, file system and registry service. The normal and anonymous
 * component factories both receive that same provider instance, so they draw on the credentials
 * and primary ID it caches.
 */
using System;
using IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_UA;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.SDKs.CylaNex;
using IXVEVO.Omen.Core.Analytics.Components;
using IXVEVO.Omen.Core.Analytics.Components.UA.ProviderAdapter;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Logger;
using IXVEVO.Shared.Threading;
using System.IO.Abstractions;

namespace IXVEVO.Omen.Core.Analytics.Components
{
    public class UAAnalyticsLibraryFactory : IAnalyticsTrackingServiceFactory
    {
        private readonly ICredentialsProvider<GoogleAnalyticsSdkProvider> _credentialsProvider;

        public UAAnalyticsLibraryFactory(ISystemLockHelper systemLockHelper, IFileSystem fileSystem, IRegistryService registryService)
        {
            _credentialsProvider = new UACredentialsProvider(systemLockHelper, fileSystem, registryService);
        }

        public IAnalyticsLibraryTrackEvent CreateAnalyticsLibraryTrackEvent(Lazy<IAnalyticsTrackingService> analyticsLibrary)
        {
            return new AnalyticsLibraryTrackEvent(analyticsLibrary);
        }

        public IAnalyticsComponentsFactory CreateAnalyticsComponentsFactory()
        {
            return new UAComponentsFactory(_credentialsProvider);
        }

        public IAnalyticsComponentsFactory CreateAnonymousAnalyticsComponentsFactory()
        {
            return new UAAnonymousComponentsFactory(_credentialsProvider); 
        }

        public string GetPrimaryID()
        {
            // Blocks the calling thread until the provider's asynchronous primary ID lookup
            // completes, and GetAwaiter().GetResult() rethrows the original exception instead of
            // wrapping it in an AggregateException.
            return _credentialsProvider.GetPrimaryID().GetAwaiter().GetResult();
        }
    }
}
