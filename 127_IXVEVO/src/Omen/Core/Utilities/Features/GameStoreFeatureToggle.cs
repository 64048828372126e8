/*
 * Decides whether the game store is enabled, using a background task started in the constructor.
 * The task awaits FeatureConfigModel.CheckEnabledDeviceAndCountry with the game-store config,
 * system info and policy access. Only if that returns true does it ask the global-disable handler,
 * with the extra arguments true and false. The result is exposed as IsEnabledTask.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the Game Store Flow Improvements feature.
    /// </summary>
    public class GameStoreFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        private IConfigAccess ConfigAccess { get; set; }
        private ISystemInfoUtil SystemInfoUtil { get; }
        private IPolicyAccess PolicyAccess { get; }

        public GameStoreFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess, IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            SystemInfoUtil = systemInfoUtil;
            ConfigAccess = configAccess;
            PolicyAccess = policyAccess;
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(async () =>
            {
                // ConfigAccess.GameStoreConfig is read when the task runs, not at construction. A
                // null configAccess therefore shows up as an exception from IsEnabledTask rather
                // than from the constructor.
                return await FeatureConfigModel.CheckEnabledDeviceAndCountry(ConfigAccess.GameStoreConfig, SystemInfoUtil, PolicyAccess) &&
                        !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GAMESTORE_FRATURE, true, false);
            });
        }
    }
}
