/*
 * Internal toggle for the booster counter, computed once on a thread-pool task as the negation of
 * the globally-disabled handler's answer for BOOSTER_COUNTER_FEATURE.
 */
using System;
using System.Threading.Tasks;


namespace IXVEVO.Omen.Core.Utilities.Features
{
    internal class BoosterCounterFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        private IFeatureToggle FeatureToggle { get; }
        public BoosterCounterFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, IFeatureToggle featureToggle)
        {
            // The null checks run in this order, so when both arguments are null the exception
            // reports featureToggle.
            FeatureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }
        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.BOOSTER_COUNTER_FEATURE, isDisabledDefault, isDisabledForProduction);
            });
        }
        /// <summary>
        /// The default passed to the handler is true while the production default is false. Field
        /// initializers set both before the constructor body runs.
        /// </summary>
        private bool isDisabledDefault = true;
        private bool isDisabledForProduction = false;
    }
}
