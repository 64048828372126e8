using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// AI data collection needs a supported device and country (AiDataCollectionConfig) and
    /// AI_DATA_COLLECTION absent from the remote disabled-feature list.
    /// </summary>
    internal class AIDataCollectionFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        private IConfigAccess ConfigAccess { get; }
        private ISystemInfoUtil SystemInfoUtil { get; }
        private IPolicyAccess PolicyAccess { get; }
        private FeatureToggle FeatureToggle { get; }

        public AIDataCollectionFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess, IPolicyAccess policyAccess, FeatureToggle featureToggle)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            SystemInfoUtil = systemInfoUtil;
            ConfigAccess = configAccess;
            PolicyAccess = policyAccess;
            FeatureToggle = featureToggle;
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(async () =>
            {
                var isEnabled = await FeatureConfigModel.CheckEnabledDeviceAndCountry(ConfigAccess.AiDataCollectionConfig, SystemInfoUtil, PolicyAccess);
                return isEnabled
                    && !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.AI_DATA_COLLECTION, isDisabledDefault: true);
            });
        }
    }
}
