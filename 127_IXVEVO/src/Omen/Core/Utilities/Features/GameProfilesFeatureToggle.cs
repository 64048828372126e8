/*
 * Combines three checks into one enabled flag for game profiles. Game Awareness must be enabled,
 * then Game Launcher, and the profiles key must not be globally disabled. The constructor starts
 * the work on the thread pool and exposes it as IsEnabledTask. Each dependency's own IsEnabledTask
 * is awaited in turn, so this task completes only after the ones it needs.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the Game Profiles feature.
    /// </summary>
    public sealed class GameProfilesFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGameAwarenessEnabled _isGameAwarenessEnabled;
        private readonly IIsGameLauncherEnabled _isGameLauncherEnabled;
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public Task<bool> IsEnabledTask { get; }

        public GameProfilesFeatureToggle(IIsGameAwarenessEnabled isGameAwarenessEnabled, IIsGameLauncherEnabled isGameLauncherEnabled, IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGameAwarenessEnabled = isGameAwarenessEnabled ?? throw new ArgumentNullException(nameof(isGameAwarenessEnabled));
            _isGameLauncherEnabled = isGameLauncherEnabled ?? throw new ArgumentNullException(nameof(isGameLauncherEnabled));
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                // Task.Run unwraps the returned Task<bool>, so IsEnabledTask completes with the
                // inner result rather than a nested task.
                return InitializeIsEnabledAsync();
            });
        }

        private async Task<bool> InitializeIsEnabledAsync()
        {
            var isEnabled = await _isGameAwarenessEnabled.IsEnabledTask.ConfigureAwait(false);
            if (isEnabled)
            {
                // The launcher task is awaited only when awareness is enabled. When awareness is
                // false, the method returns false without waiting on the launcher or querying the
                // handler, because && short-circuits.
                isEnabled = await _isGameLauncherEnabled.IsEnabledTask.ConfigureAwait(false);
            }
            return isEnabled && !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GAME_PROFILES_FEATURE);
        }
    }
}
