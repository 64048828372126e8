/*
 * Reports the toast notifications feature as enabled unless the global-disable handler marks it
 * disabled. The check runs once on a thread-pool task started by the constructor, so IsEnabledTask
 * holds one fixed answer for the object's lifetime.
 */
using System;
using System.Threading.Tasks;

using static IXVEVO.Omen.Core.Utilities.Constants;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class ToastNotificationsFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public ToastNotificationsFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));

            IsEnabledTask = RunInitializeIsEnabledAsync();
        }
        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() => {
                // No isDisabledDefault is passed, so the handler's own default applies for this
                // feature.
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(TOAST_NOTIFICATIONS_FEATURE);
            });
        }
    }
}
