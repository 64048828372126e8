using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Controls.Events
{
    /// <summary>
    /// Takes no payload; published when the game library tutorial is closed.
    /// </summary>
    public class TutorialCompletedEvent : PubSubEvent
    {
    }
}
