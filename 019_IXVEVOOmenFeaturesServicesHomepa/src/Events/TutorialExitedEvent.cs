using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events
{
    /// <summary>
    /// Event triggered when the tutorial is closed manually by the user
    /// </summary>
    public class TutorialExitedEvent : PubSubEvent
    {
    }
}
