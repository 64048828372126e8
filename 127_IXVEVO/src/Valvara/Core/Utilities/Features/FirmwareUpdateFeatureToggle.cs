using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Firmware update is allowed when the policy country code is not in the disabled list; no
    /// remote global disable is consulted.
    /// </summary>
    public sealed class FirmwareUpdateFeatureToggle : IIsFirmwareUpdateEnabled, IIsFeatureEnabled
    {
        private readonly IPolicyAccess _policyAccess;
        /// <summary>
        /// Empty list, so every country currently passes; entries must be lower case because codes
        /// are lower-cased before lookup.
        /// </summary>
        private static readonly ICollection<string> DisabledCountryCodes = Array.Empty<string>();
        public FirmwareUpdateFeatureToggle(IPolicyAccess policyAccess)
        {
            _policyAccess = policyAccess ?? throw new ArgumentNullException(nameof(policyAccess));
            // Both tasks run the same country check independently, which means two policy lookups
            // per instance.
            IsCountryCodeSupportedTask = RunIsCountryCodeEnabled();
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }
        private Task<bool> RunIsCountryCodeEnabled()
        {
            // Task.Run unwraps the returned Task<bool>, so this task completes with the bool
            // itself.
            return Task.Run(() =>
            {
                return IsCountryCodeEnabled();
            });
        }

        /// <summary>
        /// Used to asynchronously determine that the SystemCountryCode is supported based of our configuration.
        /// </summary>
        public Task<bool> IsCountryCodeSupportedTask { get; }

        /// <summary>
        /// Used to asynchronously get a value indicating whether the feature it is enabled.
        /// </summary>
        public Task<bool> IsEnabledTask { get; }
        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return IsCountryCodeEnabled();
            });
        }

        private async Task<bool> IsCountryCodeEnabled()
        {
            var countryCode = await _policyAccess.GetCountryCodeAsync().ConfigureAwait(false);
            // A null country code matches no entry.
            var isCountryCodeSupported = !DisabledCountryCodes.Contains(countryCode?.ToLower());
            return isCountryCodeSupported;
        }
    }
}
