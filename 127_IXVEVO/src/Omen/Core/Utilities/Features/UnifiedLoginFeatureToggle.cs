/*
 * Reports unified login as enabled unless the global-disable handler marks UNIFIED_LOGIN_FEATURE
 * disabled. The lookup runs once on a thread-pool task started in the constructor, and its result
 * is kept in IsEnabledTask.
 */
using System;
using System.Threading.Tasks;

using static IXVEVO.Omen.Core.Utilities.Constants;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class UnifiedLoginFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public UnifiedLoginFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));

            IsEnabledTask = RunInitializeIsEnabledAsync();
        }
        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() => {
                // Uses the handler's default fallback, because no isDisabledDefault argument is
                // given.
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(UNIFIED_LOGIN_FEATURE);
            });
        }
    }
}
