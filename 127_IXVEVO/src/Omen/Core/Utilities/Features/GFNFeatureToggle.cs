/*
 * Decides whether GeForce NOW is enabled on this machine. A background task started in the
 * constructor first asks the global-disable handler. Only if the feature is not disabled does it
 * fetch the user's country through policy access and check it against the supported-country list
 * taken from config. Callers await IsEnabledTask for the combined result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the GeForce NOW feature.
    /// </summary>
    public sealed class GFNFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        private IPolicyAccess PolicyAccess { get; }
        private ICollection<string> GFNSupportedCountries { get; }

        public Task<bool> IsEnabledTask { get; }

        public GFNFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, IConfigAccess configAccess, IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            PolicyAccess = policyAccess;
            // A null configAccess throws NullReferenceException here, before the task is started.
            GFNSupportedCountries = configAccess.GFNSupportedCountries;
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }


        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(async () =>

            {
                var isEnabled = !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GFN_FEATURE);
                if (isEnabled)
                {
                    isEnabled = await CheckIfGFNSupported();
                }
                return isEnabled;
            });
        }

        private async Task<bool> CheckIfGFNSupported()
        {
            // A null country code becomes an empty string and is lowercased before the lookup, so
            // 'US' is looked up as 'us'.
            string countryCode = await PolicyAccess.GetCountryCodeAsync() ?? "";
            bool isGFNSupported = GFNSupportedCountries.Contains(countryCode.ToLowerInvariant());

            CoreUtilitiesLogger.LogInfo($"{nameof(GFNFeatureToggle)}.{nameof(CheckIfGFNSupported)}:{isGFNSupported}");

            return isGFNSupported;
        }
    }
}
