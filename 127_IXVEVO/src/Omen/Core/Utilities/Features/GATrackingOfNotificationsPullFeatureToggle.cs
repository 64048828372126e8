/*
 * Reports whether GA pull-notification tracking is enabled. The constructor starts a thread-pool
 * task and exposes it as IsEnabledTask. That task negates the handler's disabled flag for the
 * tracking key, which it looks up with the extra arguments true and false.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the Google Analytics pull notification tracking feature.
    /// </summary>
    public sealed class GATrackingOfNotificationsPullFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public Task<bool> IsEnabledTask { get; }

        public GATrackingOfNotificationsPullFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            // A null handler is rejected with ArgumentOutOfRangeException. The handler must be
            // assigned before the task starts, because the task reads it.
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentOutOfRangeException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }


        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GA_NOTIFICATIONS_PULL_TRACKING_FEATURE, true, false);
            });
        }
    }
}
