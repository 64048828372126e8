using System;

namespace IXVEVO.Omen.Onboarding.Welcome
{
    /// <summary>
    /// a collection of the events for Welcome.
    /// </summary>
    public static class WelcomeEvents
    {
        /// <summary>
        /// this event fires when Welcome has been accepted.
        /// </summary>
        public static event EventHandler WelcomeAccepted;
        
        /// <summary>
        /// raise a WelcomeAccepted event with empty event arguments.
        /// </summary>
        internal static void RaiseWelcomeAcceptedEvent() => WelcomeAccepted?.Invoke(null, EventArgs.Empty);
    }
}
