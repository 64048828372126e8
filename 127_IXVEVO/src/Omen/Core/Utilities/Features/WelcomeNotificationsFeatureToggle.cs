/*
 * Reports welcome notifications as enabled unless the global-disable handler marks the feature
 * disabled. The constructor starts the lookup once on a thread-pool task, so IsEnabledTask keeps
 * that single answer.
 */
using System;
using System.Threading.Tasks;

using static IXVEVO.Omen.Core.Utilities.Constants;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class WelcomeNotificationsFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public WelcomeNotificationsFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));

            IsEnabledTask = RunInitializeIsEnabledAsync();
        }
        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() => {
                // Passes isDisabledDefault: true, unlike WelcomeFeatureToggle, which uses the
                // handler's default.
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(WELCOME_NOTIFICATIONS_FEATURE, isDisabledDefault: true);
            });
        }
    }
}
