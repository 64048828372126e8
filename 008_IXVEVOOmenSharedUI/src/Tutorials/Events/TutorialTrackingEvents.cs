using System;

namespace IXVEVO.Omen.Shared.UI.Tutorials.Events
{
    /// <summary> Used for tutorial tip tracking </summary>
    public static class TutorialTrackingEvents
    {
        /// <summary> Tutorial tip action active/inactive</summary>
        public static event EventHandler<TutorialActionEventArgs> TutorialTrackEvent;


        /// <summary>
        /// Static event, so subscribers stay attached for the process lifetime unless they
        /// unsubscribe; the sender is always null.
        /// </summary>
        internal static void RaiseTutorialActionEvent(TutorialActionEventArgs tutorialActionEventArgs)
        {
            TutorialTrackEvent?.Invoke(null, tutorialActionEventArgs);
        }

        /// <summary> Tutorial tip action active/inactive/close</summary>
        public static event EventHandler<TutorialScreenEventArgs> TutorialScreenEvent;


        /// <summary>
        /// Sender is null here as well; the screen name travels in the arguments.
        /// </summary>
        internal static void RaiseTutorialScreenEvent(TutorialScreenEventArgs tutorialScreenEventArgs)
        {
            TutorialScreenEvent?.Invoke(null, tutorialScreenEventArgs);
        }
    }
}
