/*
 * Reports whether the Gallery gamer-handle feature is enabled. The constructor starts a
 * thread-pool task that asks the global-disable handler about the gamer-handle key and negates the
 * answer. IsEnabledTask exposes the result and ends in an exception if the handler throws.
 */
using IXVEVO.Omen.Core.Utilities.Extensions;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the Gamer Handle feature within Gallery.
    /// </summary>
    internal class GamerHandleFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        
        public GamerHandleFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler) 
        {
            // Stored before the task starts, because the task reads it. Null throws
            // ArgumentNullException.
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GAMER_HANDLE_FEATURE);
            });
        }
    }
}
