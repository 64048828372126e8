/*
 * Decides whether the friends widget is shown: true unless the globally-disabled handler reports
 * FRIENDS_WIDGET_FEATURE as disabled, worked out on a thread-pool task started from the
 * constructor.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class FriendsWidgetFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public FriendsWidgetFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.FRIENDS_WIDGET_FEATURE, isDisabledDefault, isDisabledForProduction);
            });
        }

        /// <summary>
        /// The plain default passed to the handler is true and the production default is false.
        /// Initializers run before the constructor, so the task reads these values.
        /// </summary>
        private bool isDisabledDefault = true;
        private bool isDisabledForProduction = false;
    }
}
