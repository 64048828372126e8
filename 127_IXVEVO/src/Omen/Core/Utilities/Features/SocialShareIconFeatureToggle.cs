/*
 * Reports whether the social share icon is on. The check runs once on a thread-pool thread from
 * the constructor.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public class SocialShareIconFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public SocialShareIconFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            // No argument is passed, so IsDisabled takes its default of true and the first branch
            // of IsGloballyDisabled runs.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync(bool IsDisabled = true)
        {
            return Task.Run(() =>
            {
                // The helper's return value is the enabled flag, not a disabled flag.
                var isEnabled = IsGloballyDisabled(IsDisabled);

                return isEnabled;
            });
        }
        private bool IsGloballyDisabled(bool IsGloballyDisabled)
        {

            if (IsGloballyDisabled)
            {
                // Because isDisabledForProduction is true, the shown handler returns true before
                // reading config, so the icon comes out as off.
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.SOCIALSHARE_ICON, isDisabledDefault: true, isDisabledForProduction: true);

            }
            else
            {
                // The handler result is ignored here, and the method falls through to return
                // false.
                _isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.SOCIALSHARE_ICON, isDisabledDefault: true, isDisabledForProduction: true);
            }

            return false;
        }
    }
}
