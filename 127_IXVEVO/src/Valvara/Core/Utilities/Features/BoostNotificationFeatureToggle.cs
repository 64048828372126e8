/*
 * Decides whether boost notifications are enabled: the constructor starts a background task that
 * asks the globally-disabled handler about BOOST_NOTIFICATION_FEATURE and inverts the result.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public class BoostNotificationFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public BoostNotificationFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            // The task starts only after the null check passes, so a null handler fails the
            // constructor instead of faulting IsEnabledTask.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.BOOST_NOTIFICATION_FEATURE, isDisabledDefault, isDisabledForProduction);
            });
        }

        private bool isDisabledDefault = false;
        private bool isDisabledForProduction = false;
    }
}
