/*
 * Exposes light studio support as read from config; both dependencies are required at
 * construction.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    internal sealed class LightStudioFeatureToggle : IIsLightStudioSupport, IIsFeatureEnabled
    {
        private readonly IConfigAccess _configAccess;
        private readonly IPolicyAccess _policyAccess;

        internal LightStudioFeatureToggle(IPolicyAccess policyAccess, IConfigAccess configAccess)
        {
            _policyAccess = policyAccess ?? throw new ArgumentNullException(nameof(policyAccess));
            _configAccess = configAccess ?? throw new ArgumentNullException(nameof(configAccess));
        }

        public LightStudioFeatureToggle _instance;

        public Task<bool> IsEnabledTask { get; }

        /// <summary>
        /// Read from config on every access, so it reflects the current config value rather than
        /// one captured at construction.
        /// </summary>
        public bool IsLightStudioSupport
        {
            get
            {
                return _configAccess.IsLightStudioSupport;
            }
        }

    }
}
