using System;

namespace IXVEVO.Omen.Shared.UI.Tutorials.Events
{
    /// <summary>
    /// Carries an action name and its label for TutorialTrackingEvents.TutorialTrackEvent.
    /// </summary>
    public sealed class TutorialActionEventArgs : EventArgs
    {
        public TutorialActionEventArgs(string action, string label)
        {
            Action = action;
            Label = label;
        }

        public string Action { get; }

        public string Label { get; }
    }
}
