/*
 * Reports whether the game-details popup is enabled. A thread-pool task started in the constructor
 * negates the global-disable flag for that key, and IsEnabledTask exposes the result.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the Game Details Popup feature.
    /// </summary>
    public sealed class GameDetailsPopupFeatureToggle : IIsFeatureEnabled
    {
        public GameDetailsPopupFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            // There is no null check here. A null handler makes IsEnabledTask end in
            // NullReferenceException when awaited, instead of the constructor throwing.
            IsGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler;
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private IIsGloballyDisabledFeatureHandler IsGloballyDisabledFeatureHandler { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !IsGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GAME_DETAILS_POPUP_FEATURE);
            });
        }
    }
}
