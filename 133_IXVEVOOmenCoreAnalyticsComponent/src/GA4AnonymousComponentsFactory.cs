/*
 * GA4 components factory that differs only in the credentials it hands to the analytics library.
 * It supplies the anonymous set, obtained by blocking on the provider.
 */
using IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Analytics.Components
{
    public class GA4AnonymousComponentsFactory : GA4ComponentsFactory
    {
        public GA4AnonymousComponentsFactory(ICredentialsProvider<GoogleAnalyticsSdkProvider> credentialsProvider, IRegistryService registryService) : base(credentialsProvider, registryService)
        {
        }

        public override IReadOnlyDictionary<string, string> GetCredentials()
        {
            // .Result blocks, and any failure surfaces wrapped in an AggregateException.
            return _credentialsProvider.GetAnonymousCredentialsAsync().Result;
        }
    }
}
