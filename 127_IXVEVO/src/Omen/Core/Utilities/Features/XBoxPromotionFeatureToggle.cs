/*
 * Enables the Xbox promotion only on HP systems in a supported country, and only when the feature
 * is not globally disabled. The check starts in the constructor. Because it is a plain async
 * method rather than Task.Run, it runs on the constructing thread until the country-code await
 * first yields.
 */
using System;
using System.Threading.Tasks;


namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class XBoxPromotionFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public XBoxPromotionFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess, IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler;
            SystemInfoUtil = systemInfoUtil;
            ConfigAccess = configAccess;
            PolicyAccess = policyAccess;

            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private ISystemInfoUtil SystemInfoUtil { get; }
        private IConfigAccess ConfigAccess { get; }
        private IPolicyAccess PolicyAccess { get; }

        private async Task<bool> RunInitializeIsEnabledAsync()
        {
            // A null country code becomes "", so the lowercasing below cannot throw.
            var countryCode = await PolicyAccess.GetCountryCodeAsync() ?? "";

            // Codes are lowercased before lookup, so "US" is looked up as "us". A null country
            // list means no country qualifies.
            var isCountryValid = ConfigAccess.XboxSupportedCountries != null && ConfigAccess.XboxSupportedCountries.Contains(countryCode.ToLowerInvariant());

            return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.XBOX_PROMOTION_FEATURE, isDisabledDefault: true) && SystemInfoUtil.IsHp && isCountryValid;
        }
    }
}
