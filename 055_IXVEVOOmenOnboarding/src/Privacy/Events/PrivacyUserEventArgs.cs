using IXVEVO.Omen.Onboarding.Privacy.Enums;
using System;

namespace IXVEVO.Omen.Onboarding.Privacy.Events
{
    /// <summary>
    /// Base Class for contains event data related to Privacy User Event.
    /// </summary>
    public class PrivacyUserEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the PrivacyUserEventType.
        /// </summary>
        public PrivacyUserEventType PrivacyUserEventType { get; protected internal set; }

        /// <summary>
        /// Unused constructor but required to be public for inheritance.
        /// </summary>
        public PrivacyUserEventArgs()
        {
        }
    }
}
