/*
 * Reports whether Game Awareness is enabled. It also implements IIsGameAwarenessEnabled, so
 * GameProfilesFeatureToggle can await this same IsEnabledTask. The constructor starts a
 * thread-pool task that negates the global-disable flag for the awareness key.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the Game Awareness feature.
    /// </summary>
    public sealed class GameAwarenessFeatureToggle : IIsGameAwarenessEnabled, IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public Task<bool> IsEnabledTask { get; }

        public GameAwarenessFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            // Assigned before the task is launched, because the task uses it. Null throws
            // ArgumentNullException.
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GAME_AWARENESS_FEATURE);
            });
        }
    }
}
