/*
 * Decides whether the avatar handle feature is on: the constructor starts a thread-pool task that
 * asks the globally-disabled handler about AVATAR_HANDLE_FEATURE and negates the reply.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    internal class AvatarFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public AvatarFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            // Any exception from the handler is captured in IsEnabledTask and surfaces only when a
            // caller awaits it, not in this constructor.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.AVATAR_HANDLE_FEATURE, isDisabledDefault, isDisabledForProduction);
            });
        }

        private bool isDisabledDefault = false;
        private bool isDisabledForProduction = false;
    }
}
