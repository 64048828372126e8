using System;
using IXVEVO.Omen.Onboarding.Privacy.Events;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Internal {
    /// <summary>
    /// The privacy onboarding events that the configuration and the view models listen to.
    /// </summary>
    internal interface IPrivacyEventWatcher {
        event EventHandler<PrivacyConfigurationChangedEventArgs> PrivacyConfigurationChanged;
        event EventHandler<PrivacyUserEventArgs> PrivacyUserEvent;
        event EventHandler<PrivacyViewChangedEventArgs> PrivacyViewChanged;
    }
}
