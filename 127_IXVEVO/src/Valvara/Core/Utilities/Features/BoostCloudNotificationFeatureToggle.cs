/*
 * Holds whether cloud boost notifications are enabled, computed by a thread-pool task that negates
 * the globally-disabled handler's answer for BOOST_CLOUD_NOTIFICATION.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public class BoostCloudNotificationFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        private IFeatureToggle FeatureToggle { get; }
        public BoostCloudNotificationFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, IFeatureToggle featureToggle)
        {
            // featureToggle is checked first, so when both arguments are null the exception names
            // featureToggle.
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
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.BOOST_CLOUD_NOTIFICATION, isDisabledDefault, isDisabledForProduction);
            });
        }

        /// <summary>
        /// The defaults differ here: true for the plain default and false for production, both
        /// passed to the handler with the key.
        /// </summary>
        private bool isDisabledDefault = true;
        private bool isDisabledForProduction = false;
    }
}
