/*
 * Decides whether sign-in through an external browser is enabled, using the globally-disabled
 * handler's answer for BROWSER_LOGIN_FEATURE, negated and computed once on a thread-pool task.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class ExternalBrowserLoginFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public ExternalBrowserLoginFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            // Starting the lookup here means the constructor does not block. A caller that needs
            // the value awaits IsEnabledTask, and a handler exception surfaces there.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }
        /// <summary>
        /// Used to asynchronously get a value indicating whether the feature it is enabled.
        /// </summary>
        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.BROWSER_LOGIN_FEATURE, isDisabledDefault, isDisabledForProduction);
            });
        }

        /// <summary>
        /// Both defaults are false and are passed with the key.
        /// </summary>
        private bool isDisabledDefault = false;
        private bool isDisabledForProduction = false;
    }
}
