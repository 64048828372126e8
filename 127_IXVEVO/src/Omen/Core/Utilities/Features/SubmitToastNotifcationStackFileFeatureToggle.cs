/*
 * Reports whether toast notification stack files are submitted, based only on the global
 * disabled-features list. The check runs once on the thread pool from the constructor.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    internal class SubmitToastNotifcationStackFileFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public SubmitToastNotifcationStackFileFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess,
            IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            SystemInfoUtil = systemInfoUtil;
            ConfigAccess = configAccess;
            PolicyAccess = policyAccess;
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private IConfigAccess ConfigAccess { get; set; }

        private ISystemInfoUtil SystemInfoUtil { get; }

        private IPolicyAccess PolicyAccess { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                // isDisabledDefault is true, so when offline or with an empty disabled list
                // submission stays off. Online, it is on only when the list is non-empty and does
                // not name it.
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.SUBMIT_NOTIFICATION_STACK_FILE, isDisabledDefault: true, isDisabledForProduction: false);
            });
        }
    }
}
