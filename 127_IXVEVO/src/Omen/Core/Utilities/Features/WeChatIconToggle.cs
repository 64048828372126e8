/*
 * Reports the WeChat icon as enabled unless the global-disable handler marks WECHAT_ICON disabled.
 * The answer is computed once on a thread-pool task started in the constructor.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    internal class WeChatIconToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public WeChatIconToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));

            IsEnabledTask = RunInitializeIsEnabledAsync();
        }
        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() => {
                // No isDisabledDefault is passed, so the handler's own default applies.
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.WECHAT_ICON);
            });
        }
    }
}
