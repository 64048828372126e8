/*
 * Decides whether event-based notifications are enabled. The constructor starts a thread-pool task
 * that asks the globally-disabled handler about EVENT_BASED_NOTIFICATIONS and negates the reply.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class EventBasedNotificationsToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        /// <summary>
        /// Used to asynchronously get a value indicating whether the feature it is enabled.
        /// </summary>
        public Task<bool> IsEnabledTask { get; }

        public EventBasedNotificationsToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            // The property is declared above the constructor but assigned only here, after the
            // handler check, so the task never sees a null handler.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.EVENT_BASED_NOTIFICATIONS, isDisabledDefault, isDisabledForProduction);
            });
        }

        /// <summary>
        /// The default is true and the production default is false, and both are supplied to the
        /// handler.
        /// </summary>
        private bool isDisabledDefault = true;
        private bool isDisabledForProduction = false;
    }
}
