/*
 * Reports user-specific notifications as enabled unless the global-disable handler marks the
 * feature disabled. The constructor starts the lookup once on a thread-pool task and stores it in
 * IsEnabledTask.
 */
using System;
using System.Threading.Tasks;

using static IXVEVO.Omen.Core.Utilities.Constants;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class UserNotificationsFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public UserNotificationsFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));

            IsEnabledTask = RunInitializeIsEnabledAsync();
        }
        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() => {
                // Unlike the toast and login toggles, this passes isDisabledDefault: true as the
                // handler's fallback for this feature.
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(USER_SPECIFIC_NOTIFICATIONS_FEATURE, isDisabledDefault:true);
            });
        }
    }
}
