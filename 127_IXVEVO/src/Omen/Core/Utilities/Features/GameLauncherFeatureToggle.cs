/*
 * Reports whether the Game Launcher is enabled. It also implements IIsGameLauncherEnabled, so
 * GameProfilesFeatureToggle can await this IsEnabledTask. The value comes from a thread-pool task
 * that negates the global-disable flag for the launcher key.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the Game Launcher feature.
    /// </summary>
    public sealed class GameLauncherFeatureToggle : IIsGameLauncherEnabled, IIsFeatureEnabled
    {
        private IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public GameLauncherFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            // Must be assigned before the task starts, because the task reads it.
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GAME_LAUNCHER_FEATURE);
            });
        }
    }
}
