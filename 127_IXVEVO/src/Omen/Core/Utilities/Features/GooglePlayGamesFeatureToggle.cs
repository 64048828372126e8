/*
 * Decides whether Google Play Games is available. A background task started in the constructor
 * first checks the global-disable handler, with the extra arguments true and false. Only if the
 * feature is not disabled does it await the user's country from policy access and look it up in
 * the supported-country list taken from config. IsEnabledTask carries the result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class GooglePlayGamesFeatureToggle : IIsFeatureEnabled
    {
        public GooglePlayGamesFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, IConfigAccess configAccess, IPolicyAccess policyAccess)
        {
            IsGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler;
            PolicyAccess = policyAccess;
            GooglePlayGamesSupportedCountries = configAccess.GooglePlayGamesSupportedCountries;
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }
        private ICollection<string> GooglePlayGamesSupportedCountries { get; }
        private IIsGloballyDisabledFeatureHandler IsGloballyDisabledFeatureHandler { get; }
        private IPolicyAccess PolicyAccess { get; }

        private async Task<bool> IsGooglePlaySupported()
        {
            string countryCode = (await PolicyAccess.GetCountryCodeAsync()) ?? "";
            // A null country becomes an empty string and is lowercased, so 'GB' becomes 'gb'. A
            // null supported list yields false instead of throwing.
            return GooglePlayGamesSupportedCountries != null && GooglePlayGamesSupportedCountries.Contains(countryCode.ToLowerInvariant());
        }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(async () =>
            {
                var enabled = !IsGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GooglePlayGamesFeature, true, false);
                if (enabled)
                {
                    enabled = await IsGooglePlaySupported();
                }
                return enabled;
            });
        }
    }
}
