/*
 * Reports whether notification settings appear in shared settings. The answer is computed once on
 * a thread-pool thread launched by the constructor.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public class NotificationSettingsInSharedSettingsFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public NotificationSettingsInSharedSettingsFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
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
                // Both defaults are false, so this is on when offline or with an empty disabled
                // list, and off only when the list names this feature.
                var isEnabled = !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.NOTIFICATION_SHAREDSETTINGS_FEATURE, false, false);

                return isEnabled;
            });
        }
    }
}
