/*
 * Reports whether the marketplace feature is on. The answer is computed once on a thread-pool
 * thread from the constructor.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class MarketPlaceFeatureToggle : IIsFeatureEnabled
    {
        public MarketPlaceFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            IsGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler;

            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private IIsGloballyDisabledFeatureHandler IsGloballyDisabledFeatureHandler { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                // Defaults of false mean offline or an empty disabled list keep the marketplace
                // on; otherwise it is on unless its name is listed.
                var isEnabled = !IsGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.MARKET_PLACE_FEATURE, false, false);

                return isEnabled;
            });
        }
    }
}
