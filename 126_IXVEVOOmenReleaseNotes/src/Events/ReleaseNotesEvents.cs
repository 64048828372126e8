/*
 * Process-wide static events let components exchange screen-view changes, analytics actions and
 * close requests without holding references to each other. Each Raise method invokes its event
 * with a null sender and does nothing when no handler is attached.
 */
namespace IXVEVO.Omen.ReleaseNotes.Events
{
    using Constants;
    using System;
    using Utilities;

    public sealed class ReleaseNotesAnalyticsEventArgs : EventArgs
    {
        public string EventAction { get; }
        public string EventLabel { get; }

        public ReleaseNotesAnalyticsEventArgs(string eventAction, string eventLabel)
        {
            // Both values are required; a null action or label throws ArgumentNullException before
            // the object exists.
            EventAction = eventAction ?? throw new ArgumentNullException();
            EventLabel = eventLabel ?? throw new ArgumentNullException();
        }
    }

    public static class ReleaseNotesEvents
    {
        /// <summary>
        /// Static events keep each subscriber reachable until it unsubscribes.
        /// </summary>
        public static event EventHandler<string> ScreenViewChangeEvent;

        public static event EventHandler<ReleaseNotesAnalyticsEventArgs> ReleaseNotesGaEvent;

        public static event EventHandler CloseReleaseNotesEvent;

        public static void RaiseScreenViewChangedEvent(string screenView)
        {
            ScreenViewChangeEvent?.Invoke(null, screenView);
        }
        public static void RaiseReleaseNotesGaEvent(ReleaseNotesAnalyticsEventArgs releaseNotesAnalyticsEventArgs)
        {
            ReleaseNotesGaEvent?.Invoke(null, releaseNotesAnalyticsEventArgs);
        }
        public static void RaiseCloseReleaseNotesEvent()
        {
            CloseReleaseNotesEvent?.Invoke(null, EventArgs.Empty);
        }
    }
}
