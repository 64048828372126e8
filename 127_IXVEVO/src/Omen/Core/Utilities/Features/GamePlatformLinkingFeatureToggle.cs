/*
 * Decides whether game-platform linking is enabled. A background task started in the constructor
 * first awaits the user's country from policy access and checks it against a static set of
 * disabled country codes. Only if the country is allowed does it consult the global-disable
 * handler, passing true and false as extra arguments. The combined result is IsEnabledTask.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the Game Linking feature.
    /// </summary>
    public sealed class GamePlatformLinkingFeatureToggle : IIsFeatureEnabled
    {
        /// <summary>
        /// One set is shared by all instances. Its entries are lowercase, to match the lowercased
        /// country code.
        /// </summary>
        private static readonly ICollection<string> _disabledCountryCodes = new HashSet<string>()
        {
            "cn"
        };

        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        private readonly IPolicyAccess _policyAccess;

        public Task<bool> IsEnabledTask { get; }

        public GamePlatformLinkingFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            _policyAccess = policyAccess ?? throw new ArgumentNullException(nameof(policyAccess));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(async () =>
            {
                return await UserIsNotInADisabledCountryAsync() &&
                       !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GAME_PLATFORM_LINKING_FEATURE, true, false);
            });
        }

        private async Task<bool> UserIsNotInADisabledCountryAsync()
        {
            var countryCode = await _policyAccess.GetCountryCodeAsync().ConfigureAwait(false);
            // A null country code stays null, and HashSet.Contains(null) returns false, so an
            // unknown country counts as allowed. ToLower uses the current culture.
            return !_disabledCountryCodes.Contains(countryCode?.ToLower());
        }
    }
}
