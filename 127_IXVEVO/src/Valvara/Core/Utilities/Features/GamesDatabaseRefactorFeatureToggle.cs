/*
 * Decides once, at construction, whether the games database refactor feature is on, and exposes
 * the answer as a task that callers await.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    internal class GamesDatabaseRefactorFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        private IFeatureToggle FeatureToggle { get; }

        public GamesDatabaseRefactorFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler,
            IFeatureToggle featureToggle)
        {
            FeatureToggle = featureToggle ?? throw new System.ArgumentNullException(nameof(featureToggle));
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new System.ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            // Both dependencies are assigned first because the lookup starts here; below test
            // release version 2402 the task is already complete with false and the handler is
            // never queried.
            IsEnabledTask = (int)FeatureToggle.GetTestReleaseVersion() >= 2402
            ? RunInitializeIsEnabledAsync()
            : Task.FromResult(false);
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                // The handler reports global disablement, so its answer is inverted to mean
                // enabled.
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(
                    Constants.GAMES_DATABASE_REFACTOR_FEATURE, true, false);
            });
        }
    }
}
