using System;
using Enumerations = IXVEVO.Omen.Onboarding.Privacy.Enums;

namespace IXVEVO.Omen.Onboarding.Privacy.Events
{
    /// <summary>
    /// Contains event data related to Privacy Onboarding Privacy User Event Type ButtonClick.
    /// </summary>
    public sealed class ButtonClickPrivacyUserEventArgs : PrivacyUserEventArgs
    {
        internal ButtonClickPrivacyUserEventArgs(Enumerations.OnboardingButtonType onboardingButtonType, Enumerations.UserEventSource userEventSource)
        {
            // PrivacyUserEventType is left at its default here, unlike the hyperlink args which
            // set it.
            OnboardingButtonType = onboardingButtonType;
            UserEventSource = userEventSource;
        }

        /// <summary>
        /// Gets the Onboarding Button Type.
        /// </summary>
        public Enumerations.OnboardingButtonType OnboardingButtonType { get; }

        /// <summary>
        /// Gets the User Event Source.
        /// </summary>
        public Enumerations.UserEventSource UserEventSource { get; }
    }
}
