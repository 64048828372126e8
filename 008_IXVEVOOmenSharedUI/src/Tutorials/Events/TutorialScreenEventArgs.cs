/*
 * Carries a screen string as event data for TutorialScreenEvent, which is raised with a null
 * sender.
 */
using System;

namespace IXVEVO.Omen.Shared.UI.Tutorials.Events
{
    public sealed class TutorialScreenEventArgs : EventArgs
    {
        public TutorialScreenEventArgs(string screen)
        {
            Screen = screen;
        }

        public string Screen { get; }
    }
}
