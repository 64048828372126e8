/*
 * Reports whether the game-store upgrade engine is enabled. The constructor validates the handler,
 * stores the system-info, config and policy dependencies without checks, and starts a thread-pool
 * task. That task's result, IsEnabledTask, depends only on the global-disable flag for the
 * upgrade-engine key, which is queried with the extra arguments true and false and then negated.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the Game Store Upgrade Engine feature.
    /// </summary>
    public class GameStoreUpgradeEngineFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        private IConfigAccess ConfigAccess { get; set; }
        private ISystemInfoUtil SystemInfoUtil { get; }
        private IPolicyAccess PolicyAccess { get; }

        public GameStoreUpgradeEngineFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess, IPolicyAccess policyAccess)
        {
            // Only the handler is null-checked. It is assigned before the task starts, because the
            // task reads it.
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            SystemInfoUtil = systemInfoUtil;
            ConfigAccess = configAccess;
            PolicyAccess = policyAccess;
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GAMESTORE_UPGRADE_ENGINE_FEATURE, true, false);
            });
        }
    }
}
