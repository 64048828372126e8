using IXVEVO.Omen.Onboarding.Privacy.Events;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Internal {
    /// <summary>
    /// Turns the privacy onboarding events into analytics calls.
    /// </summary>
    internal interface IPrivacyAnalyticsHandler {
        void HandlePrivacyConfigurationChanged(PrivacyConfigurationChangedEventArgs privacyConfigurationChangedEventArgs);
        void HandlePrivacyUserEvent(PrivacyUserEventArgs privacyUserEventArgs);
        void HandlePrivacyViewChanged(PrivacyViewChangedEventArgs privacyViewChangedEventArgs);
    }
}
