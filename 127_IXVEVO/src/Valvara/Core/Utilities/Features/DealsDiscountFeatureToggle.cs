/*
 * Decides whether deal discounts are shown by awaiting the shared device-and-country check on the
 * DealsDiscountConfig section. Only if that check passes does it ask the globally-disabled handler
 * about DEALS_DISCOUNT_FEATURE. There is no Task.Run here, so the async method starts on the
 * constructor's thread and runs synchronously up to its first incomplete await.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public class DealsDiscountFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        private IConfigAccess ConfigAccess { get; set; }

        private IPolicyAccess PolicyAccess { get; }

        private ISystemInfoUtil SystemInfoUtil { get; }
        public DealsDiscountFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess, IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            SystemInfoUtil = systemInfoUtil;
            ConfigAccess = configAccess;
            PolicyAccess = policyAccess;
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private async Task<bool> RunInitializeIsEnabledAsync()
        {

           // Short-circuit && means the handler is never consulted when the device or country
           // check returns false. Any exception here is stored in IsEnabledTask rather than thrown
           // from the constructor.
           var ret= await FeatureConfigModel.CheckEnabledDeviceAndCountry(ConfigAccess.DealsDiscountConfig, SystemInfoUtil,PolicyAccess)
                && !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.DEALS_DISCOUNT_FEATURE,isDisabledDefault,isDisabledForProduction);
            return  ret;
        }

        private bool isDisabledDefault = false;
        private bool isDisabledForProduction = false;
    }
}
