/*
 * Turns the mobile feature off for devices whose policy country code is in a fixed disabled set,
 * and on for every other code. The lookup runs on the thread pool from the constructor, and the
 * result is exposed as IsEnabledTask.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class MobileFeatureToggle : IIsFeatureEnabled
    {
        public MobileFeatureToggle(IPolicyAccess policyAccess)
        {
            _policyAccess = policyAccess ?? throw new ArgumentNullException(nameof(policyAccess));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            // Task.Run moves the awaited policy lookup off the constructing thread.
            return Task.Run(() => InitializeIsEnabledAsync());
        }

        private async Task<bool> InitializeIsEnabledAsync()
        {
            var countryCode = await _policyAccess.GetCountryCodeAsync().ConfigureAwait(false);
            // Lower-casing makes the match case-insensitive, so "CN" and "cn" both disable it; a
            // null code matches no entry.
            return !DisabledCountryCodes.Contains(countryCode?.ToLower());
        }

        /// <summary>
        /// Entries must be lower case, because codes are lower-cased before the lookup.
        /// </summary>
        private static readonly ICollection<string> DisabledCountryCodes = new HashSet<string>()
        {
            "cn",
        };

        private readonly IPolicyAccess _policyAccess;
    }
}
