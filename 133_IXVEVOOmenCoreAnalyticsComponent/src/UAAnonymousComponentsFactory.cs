/*
 * Component factory for anonymous tracking that inherits everything from UAComponentsFactory
 * except the credential set, so the tracking services it builds get the provider's anonymous
 * credentials instead of the normal ones.
 */
using System.IO.Abstractions;
using IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_UA;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Shared.Threading;

namespace IXVEVO.Omen.Core.Analytics.Components
{
    public class UAAnonymousComponentsFactory : UAComponentsFactory
    {
        public UAAnonymousComponentsFactory(ICredentialsProvider<GoogleAnalyticsSdkProvider> credentialsProvider) : base(credentialsProvider)
        {
        }

        public override System.Collections.Generic.IReadOnlyDictionary<string, string> GetCredentials()
        {
            return _credentialsProvider.GetAnonymousCredentialsAsync().Result;
        }
    }
}
