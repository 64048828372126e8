/*
 * Computes once, off the constructor's thread, whether Boost All is enabled: true unless the
 * globally-disabled handler reports BOOST_ALL_FEATURE as disabled.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class BoostAllFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public BoostAllFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            // Assigned last so the handler field is set before Task.Run can read it. Callers await
            // IsEnabledTask rather than the constructor blocking.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.BOOST_ALL_FEATURE, isDisabledDefault, isDisabledForProduction);
            });
        }

        private bool isDisabledDefault = false;
        private bool isDisabledForProduction = false;
    }
}
