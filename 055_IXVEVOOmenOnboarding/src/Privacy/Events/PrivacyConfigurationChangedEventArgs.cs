using IXVEVO.Omen.Onboarding.Privacy.Data.Models;
using System;
using Enumerations = IXVEVO.Omen.Onboarding.Privacy.Enums;

namespace IXVEVO.Omen.Onboarding.Privacy.Events
{
    /// <summary>
    /// Contains event data related to PrivacyConfigurationChanged.
    /// </summary>
    public sealed class PrivacyConfigurationChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Old and new models are stored as given, so handlers see the same instances the caller
        /// passed.
        /// </summary>
        internal PrivacyConfigurationChangedEventArgs(PrivacyOnboardingModel newPrivacyConfiguration, PrivacyOnboardingModel oldPrivacyConfiguration, Enumerations.ConfigurationChangeReason configurationChangeReason, Enumerations.OnboardingButtonType onboardingButtonType, Enumerations.UserEventSource userEventSource)
        {
            NewPrivacyConfiguration = newPrivacyConfiguration;
            OldPrivacyConfiguration = oldPrivacyConfiguration;
            ConfigurationChangeReason = configurationChangeReason;
            // The button is Undefined when a change did not come from a button.
            ButtonType = onboardingButtonType;
            UserEventSource = userEventSource;
        }

        /// <summary>
        /// Gets the New Privacy Configuration.
        /// </summary>
        public PrivacyOnboardingModel NewPrivacyConfiguration { get; }

        /// <summary>
        /// Gets the Old Privacy Configuration.
        /// </summary>
        public PrivacyOnboardingModel OldPrivacyConfiguration { get; }

        /// <summary>
        /// Gets the Configuration Change Reason.
        /// </summary>
        public Enumerations.ConfigurationChangeReason ConfigurationChangeReason { get; }

        /// <summary>
        /// Gets the Onboarding Button Type.
        /// </summary>
        public Enumerations.OnboardingButtonType ButtonType { get; }

        /// <summary>
        /// Gets the User Event Source.
        /// </summary>
        public Enumerations.UserEventSource UserEventSource { get; }
    }
}
