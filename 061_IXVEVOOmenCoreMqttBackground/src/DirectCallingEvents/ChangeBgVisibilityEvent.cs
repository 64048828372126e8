/*
 * Prism pub/sub event whose payload is a ChangeBgVisibilityEventArgs model.
 */
using Prism.Events;

namespace IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents
{
    public class ChangeBgVisibilityEvent : PubSubEvent<Models.ChangeBgVisibilityEventArgs>
    {
    }
}
