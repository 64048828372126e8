using IXVEVO.Omen.Onboarding.AgeGate.Events;
using System;

namespace IXVEVO.Omen.Onboarding.AgeGate
{
    /// <summary>
    /// Provides events for HPOmenOnboardingAgeGate.
    /// </summary>
    public static class AgeGateEvents
    {
        /// <summary>
        /// Raised when the user has set their date of birth.
        /// </summary>
        public static event EventHandler<AgeGateUserSetDateOfBirthEventArgs> UserSetDateOfBirth;

        /// <summary>
        /// The sender is null because the event is static.
        /// </summary>
        internal static void RaiseUserSetDateOfBirth(AgeGateUserSetDateOfBirthEventArgs ageGateUserSetDateOfBirthEventArgs)
        {
            UserSetDateOfBirth?.Invoke(null, ageGateUserSetDateOfBirthEventArgs);
        }
    }
}
