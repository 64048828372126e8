/*
 * Answers whether a named feature is switched off, using the disabled-features list from config,
 * and falls back to a caller-chosen default when the network is down or the list is empty.
 */
using System;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    internal sealed class IsGloballyDisabledFeatureHandler : IIsGloballyDisabledFeatureHandler, IIsFeatureEnabledHandler
    {
        private readonly IConfigAccess _configAccess;
        private readonly ISystemInfoUtil _systemInfoUtil;

        internal IsGloballyDisabledFeatureHandler(IConfigAccess configAccess, ISystemInfoUtil systemInfoUtil)
        {
            _configAccess = configAccess ?? throw new ArgumentNullException(nameof(configAccess));
            _systemInfoUtil = systemInfoUtil ?? throw new ArgumentNullException(nameof(systemInfoUtil));
        }

        /// <summary>
        /// Checks run in order: the production flag returns true outright, then offline or an empty
        /// list returns the default, then list membership decides. Example: online with list {"A"},
        /// "A" gives true and "B" gives false.
        /// </summary>
        public bool GetIsGloballyDisabledFeatureOrDefault(string featureName, bool isDisabledDefault = true, bool isDisabledForProduction = false)
        {
            if (isDisabledForProduction)
                return true;
            if (!_systemInfoUtil.IsNetworkAvailable() || _configAccess.DisabledFeatures.Count == 0)
            {
                return isDisabledDefault;
            }

            return _configAccess.DisabledFeatures.Contains(featureName);
        }
    }
}
