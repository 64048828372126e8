/*
 * Reports whether users may delete their account, computed once in the background as the inverse
 * of the globally-disabled handler's answer for DELETE_ACCOUNT_FEATURE.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Allows user to delete account
    /// </summary>
    public sealed class DeleteAccountFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public DeleteAccountFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            // The answer is fixed once the task completes, and a later change in the handler's
            // answer is not reflected in IsEnabledTask.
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
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.DELETE_ACCOUNT_FEATURE, isDisabledDefault, isDisabledForProduction);
            });
        }
        /// <summary>
        /// Both defaults are false and are passed to the handler with the key.
        /// </summary>
        private bool isDisabledDefault = false;
        private bool isDisabledForProduction = false;
    }
}
