/*
 * Reports whether the sign-in modal is suppressed on first launch. The answer is computed once on
 * the thread pool from the constructor and awaited through IsEnabledTask.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class PreventSignInModalOnFirstLaunchFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public PreventSignInModalOnFirstLaunchFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ??
                                                throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                // Both defaults are false, so suppression is on when offline or with an empty
                // disabled list, and off only when its name is listed.
                var isEnabled = !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.PREVENT_SIGN_IN_MODAL_ON_FIRST_LAUNCH_FEATURE, false, false);

                return isEnabled;
            });
        }
    }
}
