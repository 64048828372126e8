/*
 * Reports whether the GeForce NOW value-proposition screen on game launch is enabled. The
 * constructor launches a thread-pool task that negates the global-disable flag for that key.
 * Callers await IsEnabledTask for the value.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the GeForce NOW Value Propositions on Game Launch feature.
    /// </summary>
    public sealed class GeForceNowValuePropOnGameLaunchFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public Task<bool> IsEnabledTask { get; }

        public GeForceNowValuePropOnGameLaunchFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            // The handler must be set before RunInitializeIsEnabledAsync, because the started task
            // dereferences it.
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GeForceNowValuePropOnGameLaunchFeature);
            });
        }
    }
}
