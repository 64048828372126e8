/*
 * Prism pub/sub event with no payload, published when a direct call ends.
 */
using Prism.Events;

namespace IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents
{
    public class CeaseCallEvent : PubSubEvent
    {
    }
}
