/*
 * Decides once, on a thread-pool task started by the constructor, whether the toast notification
 * stack is enabled. First, the NotificationStackConfig section is checked against device, country
 * and policy by FeatureConfigModel. Only if that check passes does the code ask the global-disable
 * handler, passing isDisabledDefault: true.
 */
using System;
using System.Threading.Tasks;


namespace IXVEVO.Omen.Core.Utilities.Features
{
    internal class ToastNotifcationStackFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        private IConfigAccess ConfigAccess { get; set; }

        private ISystemInfoUtil SystemInfoUtil { get; }

        private IPolicyAccess PolicyAccess { get; }

        public ToastNotifcationStackFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess, IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            SystemInfoUtil = systemInfoUtil;
            ConfigAccess = configAccess;
            PolicyAccess = policyAccess;

            // Assigned last so the task sees every dependency already set. The result is computed
            // once and does not follow any later config change.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(async () =>
            {
                var isEnabled = await FeatureConfigModel.CheckEnabledDeviceAndCountry(ConfigAccess.NotificationStackConfig, SystemInfoUtil, PolicyAccess);
                return isEnabled && !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.TOAST_NOTIFICATION_STACK, isDisabledDefault: true);
            });
        }
    }
}
