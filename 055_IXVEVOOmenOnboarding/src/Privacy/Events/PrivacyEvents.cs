using IXVEVO.Omen.Onboarding.Privacy.Enums;
using System;

namespace IXVEVO.Omen.Onboarding.Privacy.Events
{
    /// <summary>
    /// Provides events for notification regarding Privacy Onboarding.
    /// </summary>
    public static class PrivacyEvents
    {
        /// <summary>
        /// Occurs when Privacy Configuration changes.
        /// </summary>
        public static event EventHandler<PrivacyConfigurationChangedEventArgs> PrivacyConfigurationChanged;

        /// <summary>
        /// Occurs when a Privacy User Event changes.
        /// </summary>
        public static event EventHandler<PrivacyUserEventArgs> PrivacyUserEvent;

        /// <summary>
        /// Occurs when a View changes during Privacy Onboarding.
        /// </summary>
        public static event EventHandler<PrivacyViewChangedEventArgs> PrivacyViewChanged;

        internal static void RaisePrivacyConfigurationChangedEvent(PrivacyConfigurationChangedEventArgs privacyConfigurationChangedEventArgs)
        {
            // Static events with a null sender; a handler that throws stops later handlers and
            // propagates to the raiser.
            PrivacyConfigurationChanged?.Invoke(null, privacyConfigurationChangedEventArgs);
        }

        /// <summary>
        /// Subscribers should check PrivacyUserEventType or the runtime type to get the detail.
        /// </summary>
        internal static void RaisePrivacyUserEvent(PrivacyUserEventArgs privacyUserEventArgs)
        {
            PrivacyUserEvent?.Invoke(null, privacyUserEventArgs);
        }

        internal static void RaisePrivacyViewChangedEvent(PrivacyViewChangedEventArgs privacyViewChangedEventArgs)
        {
            PrivacyViewChanged?.Invoke(null, privacyViewChangedEventArgs);
        }
    }
}
