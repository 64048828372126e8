/*
 * Decides whether App Center logging is on by asking the globally-disabled handler about the
 * APP_CENTER_LOGGING key on a thread-pool task and negating the answer, so a "disabled" reply
 * makes IsEnabledTask yield false.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    internal class AppCenterLoggingFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public AppCenterLoggingFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            // A null handler throws here, before the background lookup is started.
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            // Field initializers run before the constructor body, so the task already sees both
            // defaults set to true.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.APP_CENTER_LOGGING, isDisabledDefault, isDisabledForProduction);
            });
        }

        private bool isDisabledDefault = true;
        private bool isDisabledForProduction = true;
    }
}
