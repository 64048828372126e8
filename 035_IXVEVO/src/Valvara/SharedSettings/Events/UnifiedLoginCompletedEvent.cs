using Prism.Events;

namespace IXVEVO.Valvara.SharedSettings.Events
{
    public class UnifiedLoginCompletedEvent : PubSubEvent
    {
    }
}
