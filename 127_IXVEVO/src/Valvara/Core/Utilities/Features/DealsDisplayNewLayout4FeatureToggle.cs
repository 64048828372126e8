/*
 * Decides whether the fourth new deals layout is shown from the globally-disabled handler's answer
 * for DEALS_DISPLAY_NEW_LAYOUT4_FEATURE, negated, with no device or country check.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public class DealsDisplayNewLayout4FeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        private IConfigAccess ConfigAccess { get; set; }

        private IPolicyAccess PolicyAccess { get; }

        private ISystemInfoUtil SystemInfoUtil { get; }
        public DealsDisplayNewLayout4FeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess, IPolicyAccess policyAccess)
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
            // Task.FromResult is already complete, so the await never yields. The handler runs on
            // the constructor's thread, and IsEnabledTask is finished before the constructor
            // returns.
            return await Task.FromResult(!_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.DEALS_DISPLAY_NEW_LAYOUT4_FEATURE, isDisabledDefault, isDisabledForProduction));
        }

        /// <summary>
        /// A default of true and a production default of false are passed with the key. The result
        /// is negated, so a "disabled" reply gives false.
        /// </summary>
        private bool isDisabledDefault = true;
        private bool isDisabledForProduction = false;
    }
}
