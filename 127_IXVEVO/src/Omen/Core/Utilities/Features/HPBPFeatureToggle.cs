/*
 * Works out once whether the HPBP login feature is on, on a thread-pool thread started from the
 * constructor, and exposes the answer as IsEnabledTask.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class HPBPFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public HPBPFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ??
                                                throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                // Both defaults are false, so when offline or with an empty disabled list the
                // feature counts as on; otherwise it is on unless its name is in the list.
                var isEnabled = !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.HPBP_LOGIN_FEATURE, false,  false);

                return isEnabled;
            });
        }
    }
}
