using System;

namespace IXVEVO.Omen.Onboarding.AgeGate.Events
{
    /// <summary>
    /// Event args for when the user has set their date of birth.
    /// </summary>
    public sealed class AgeGateUserSetDateOfBirthEventArgs : EventArgs
    {
        internal AgeGateUserSetDateOfBirthEventArgs(string userId)
        {
            // Internal, so only this library creates these args.
            UserId = userId;
        }

        /// <summary>
        /// Gets the user id for whom the date of birth was set.
        /// </summary>
        public string UserId { get; }
    }
}
