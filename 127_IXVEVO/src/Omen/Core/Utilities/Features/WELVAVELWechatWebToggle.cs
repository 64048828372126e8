/*
 * Gates one feature on the HPIDWECHAT_WEB entry of the global disabled-features list. The handler
 * is required at construction, and the only public surface is IsEnabledTask, which callers await
 * before acting.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Reports whether the WELVAVELWechatWeb feature is on, worked out once on a background thread at
    /// construction.
    /// </summary>
    public sealed class WELVAVELWechatWebToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public WELVAVELWechatWebToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ??
                                                throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            // Started in the constructor, so the background check may already be running or
            // finished by the time a caller reads the task.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                // Both defaults are false, so the feature is on when offline or when the disabled
                // list is empty; it is off only when this name is listed.
                var isEnabled = !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.HPIDWECHAT_WEB, false, false);

                return isEnabled;
            });
        }
    }
}
