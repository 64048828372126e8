/*
 * Decides whether the user may see the GeForce NOW promotion. A background task started in the
 * constructor checks the global-disable flag. Only if the feature is not disabled does it fetch
 * the user's country and state from policy access and test them against two config lists:
 * countries where the promo runs, and country/state regions excluded from it. The reasoning is
 * logged as one info line, and the outcome becomes IsEnabledTask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the GeForce NOW Promotions feature.
    /// </summary>
    public sealed class GFNPromoFeatureToggle : IIsFeatureEnabled
    {
        /// <summary>
        /// Every excluded-region dictionary must contain both of these keys, or the indexer in the
        /// loop throws KeyNotFoundException.
        /// </summary>
        private const string COUNTRY = "country";
        private const string STATE = "state";
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        private readonly IPolicyAccess _policyAccess;

        public GFNPromoFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, IConfigAccess configAccess, IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            _policyAccess = policyAccess;
            GFNPromoCountries = configAccess.GFNPromoCountries;
            NonGFNPromoRegions = configAccess.NonGFNPromoRegions;
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private IEnumerable<string> GFNPromoCountries { get; }
        private IEnumerable<Dictionary<string, string>> NonGFNPromoRegions { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(async () =>

            {
                var isEnabled = !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GFN_PROMO);
                if (isEnabled)
                {
                    isEnabled = await UserEligibleForGFNPromo();
                }
                return isEnabled;
            });
        }

        private async Task<bool> UserEligibleForGFNPromo()
        {
            // The country and state are fetched one after the other; a null country code makes
            // the user not eligible.
            string countryCode = await _policyAccess.GetCountryCodeAsync();
            string stateCode = await _policyAccess.GetStateCodeAsync();

            string disableBannerCause = $"{nameof(GFNPromoFeatureToggle)}.{nameof(UserEligibleForGFNPromo)}: User eligible for Promo, country: {countryCode}, state: {stateCode}.";
            // Eligibility starts true and the message starts as the eligible text. Each failing
            // check below overwrites both.
            bool userEligibleForBanner = true;

            // The user is not eligible when the state is an empty string, the promo list is empty,
            // the country is null, or the lowercased country is absent from the list. A null state
            // passes the first test, because string.Equals(null, empty) is false. Example: country
            // 'US', state 'CA' and list ['us'] go on to the region loop.
            if (string.Equals(stateCode, string.Empty)
                || !GFNPromoCountries.Any()
                || countryCode == null
                || !GFNPromoCountries.Contains(countryCode.ToLowerInvariant()))
            {
                disableBannerCause = $"{nameof(GFNPromoFeatureToggle)}.{nameof(UserEligibleForGFNPromo)}: User not eligible for Promo, country: {countryCode}, state: {stateCode}.";
                userEligibleForBanner = false;
            }
            else
            {
                // Every excluded region is compared on country and state, ignoring case. The loop
                // does not stop at a match, and any match makes the user ineligible. Example:
                // region {country: 'us', state: 'ca'} matches 'US'/'CA'.
                foreach (Dictionary<string, string> no_gfn_promo in NonGFNPromoRegions)
                {
                    if (String.Equals(no_gfn_promo[COUNTRY], countryCode, System.StringComparison.InvariantCultureIgnoreCase)
                        && String.Equals(no_gfn_promo[STATE], stateCode, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        disableBannerCause = $"{nameof(GFNPromoFeatureToggle)}.{nameof(UserEligibleForGFNPromo)}: User not eligible for Promo based on region, country: {countryCode}, state: {stateCode}.";
                        userEligibleForBanner = false;
                    }
                }
            }

            CoreUtilitiesLogger.LogInfo(disableBannerCause);
            return userEligibleForBanner;
        }
    }
}
