using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Internal;
using IXVEVO.Omen.Onboarding.Privacy;
using Prism.Events;
using Prism.Ioc;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module
{
    /// <summary>
    ///     Contains static extension Methods for Privacy.
    /// </summary>
    public static class PrivacyExtensions
    {
        /// <summary>
        ///     Registers all the dependencies required by the Privacy Module.
        /// </summary>
        /// <param name="containerRegistry">The IContainerRegistry instance to invoke the extension method on.</param>
        /// <param name="analyticsService">The <see cref="IAnalyticsService" /> instance to use in Privacy</param>
        /// <param name="eventAggregator">The <see cref="IEventAggregator" /> instance to use in Privacy</param>
        public static void UsePrivacy(this IContainerRegistry containerRegistry, IAnalyticsService analyticsService,
            IEventAggregator eventAggregator, IPolicyAccess policyAccess)
        {
            // Blocks the calling thread until the country code arrives, so registration cannot
            // finish before the lookup completes.
            var countryCode = policyAccess.GetCountryCodeAsync().GetAwaiter().GetResult();
            // Stored in a static field as well, for code that reads the country code without going
            // through the container.
            PolicyService._countryCodeStatic = countryCode;

            // The country code must be known before this call, because the onboarding model is
            // loaded for that country.
            var privacyOnboardingModel = PrivacyOnboardingFileService.GetPrivacyOnboarding(countryCode, -1);
            var privacyConfiguration = new PrivacyConfiguration(analyticsService, eventAggregator, countryCode,
                new PrivacyEventWatcher(), privacyOnboardingModel);
            // The same instance goes to the singleton and to the container, so both paths observe
            // one configuration.
            PrivacyConfigurationSingleton.Instance = privacyConfiguration;
            containerRegistry.RegisterInstance<IPrivacyConfiguration>(privacyConfiguration);
        }
    }
}
