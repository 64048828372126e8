/*
 * Reports whether the My Games new-feature announcement is on, computed once on the thread pool
 * from the constructor.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class MyGamesNewFeatureAnnouncementFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public Task<bool> IsEnabledTask { get; }
        public MyGamesNewFeatureAnnouncementFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ??
                                                throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();

        }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                // Unlike most toggles here, isDisabledDefault is true, so when offline or with an
                // empty disabled list the announcement stays off. Online, it is on only when the
                // list is non-empty and lacks its name.
                var isEnabled = !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.MYGAMES_NEW_FEATURE_ANNOUNCEMENT, isDisabledDefault: true, isDisabledForProduction: false);

                return isEnabled;
            });
        }

    }
}
