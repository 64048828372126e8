/*
 * Decides whether the RAM upgrade feature is on by combining a device-and-country check driven by
 * the RAM upgrade config with the global disabled-features list. The whole check runs on the
 * thread pool, started from the constructor, and callers await it through IsEnabledTask.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public class RamUpgradeFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public RamUpgradeFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess,
            IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            SystemInfoUtil = systemInfoUtil;
            ConfigAccess = configAccess;
            PolicyAccess = policyAccess;
            // Started after the properties are set, because the background check reads them.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private IConfigAccess ConfigAccess { get; set; }

        private ISystemInfoUtil SystemInfoUtil { get; }

        private IPolicyAccess PolicyAccess { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            // The async lambda lets the awaited device-and-country check run off the constructing
            // thread, unlike a direct call to an async method.
            return Task.Run(async () =>
            {
                var Countrycode = await FeatureConfigModel.CheckEnabledDeviceAndCountry(ConfigAccess.RamUpgradeConfig, SystemInfoUtil, PolicyAccess);
                // With both flags false, offline or an empty list counts as not disabled, so the
                // device-and-country result alone decides in those cases.
                return Countrycode &&
                       !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.RAM_UPGRADE_FEATURE, isDisabledDefault: false, isDisabledForProduction: false);
            });
        }
    }
}
