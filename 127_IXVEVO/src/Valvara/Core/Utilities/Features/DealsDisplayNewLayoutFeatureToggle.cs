/*
 * Decides whether the new deals layout is shown. It must pass the shared device-and-country check
 * on DealsNewLayoutConfig, and the globally-disabled handler must not report
 * DEALS_DISPLAY_NEW_LAYOUT_FEATURE as disabled.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public class DealsDisplayNewLayoutFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        private IConfigAccess ConfigAccess { get; set; }

        private IPolicyAccess PolicyAccess { get; }

        private ISystemInfoUtil SystemInfoUtil { get; }
        public DealsDisplayNewLayoutFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess, IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            SystemInfoUtil = systemInfoUtil;
            ConfigAccess = configAccess;
            PolicyAccess = policyAccess;
            // The method is async without Task.Run, so the config check begins on this thread. The
            // stored fields must be assigned first because it reads ConfigAccess, SystemInfoUtil
            // and PolicyAccess.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private async Task<bool> RunInitializeIsEnabledAsync()
        {

           // The config check is awaited first, and when it yields false the && skips the handler
           // call.
           var ret= await FeatureConfigModel.CheckEnabledDeviceAndCountry(ConfigAccess.DealsNewLayoutConfig, SystemInfoUtil,PolicyAccess)
                && !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.DEALS_DISPLAY_NEW_LAYOUT_FEATURE,isDisabledDefault,isDisabledForProduction);
            return  ret;
        }

        private bool isDisabledDefault = false;
        private bool isDisabledForProduction = false;
    }
}
