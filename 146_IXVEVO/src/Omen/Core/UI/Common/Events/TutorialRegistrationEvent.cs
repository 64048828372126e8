using IXVEVO.Omen.Core.UI.Common.Enums;
using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// A page registers its tutorial and the callback that starts it.
    /// </summary>
    public class TutorialRegistrationEvent : PubSubEvent<TutorialRegistrationEventArgs>
    {
    }

    public class TutorialRegistrationEventArgs
    {
        public delegate void StartTutorial();

        public CommonTutorialEnum Tutorial { get; }

        public StartTutorial StartTutorialCallback { get; }

        public TutorialRegistrationEventArgs(CommonTutorialEnum tutorial, StartTutorial startTutorial)
        {
            Tutorial = tutorial;
            StartTutorialCallback = startTutorial;
        }
    }
}
