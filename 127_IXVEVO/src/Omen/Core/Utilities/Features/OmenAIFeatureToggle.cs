/*
 * Reports whether the Omen AI MVP feature is on, computed once on the thread pool from the
 * constructor.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public class OmenAIFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public OmenAIFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler;
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                // isDisabledForProduction is true, so the handler in
                // IsGloballyDisabledFeatureHandler returns true before reading config, and this
                // yields false whatever the list holds.
                var isEnabled = !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.OMEN_AI_MVP_FEATURE, isDisabledDefault: true, isDisabledForProduction: true);

                return isEnabled;
            });
        }
    }
}
