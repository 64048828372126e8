/*
 * Gates the main deals feature on two conditions in order: first the shared device-and-country
 * check against DealsConfig, then the globally-disabled handler's answer for DEALS_FRATURE,
 * negated.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public class DealsFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        private IConfigAccess ConfigAccess { get; set; }

        private IPolicyAccess PolicyAccess { get; }

        private ISystemInfoUtil SystemInfoUtil { get; }
        public DealsFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess, IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            SystemInfoUtil = systemInfoUtil;
            ConfigAccess = configAccess;
            PolicyAccess = policyAccess;
            // Exceptions from either check, including any from the synchronous start of the async
            // method, are kept in IsEnabledTask and are seen only by whoever awaits it.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private async Task<bool> RunInitializeIsEnabledAsync()
        {

           // Example: a device that fails the device-and-country check yields false without the
           // handler being called. One that passes yields true unless the handler reports the key
           // disabled.
           var ret= await FeatureConfigModel.CheckEnabledDeviceAndCountry(ConfigAccess.DealsConfig, SystemInfoUtil,PolicyAccess)
                && !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.DEALS_FRATURE,isDisabledDefault,isDisabledForProduction);
            return  ret;
        }

        private bool isDisabledDefault = false;
        private bool isDisabledForProduction = false;
    }
}
