/*
 * Prism pub/sub event with no payload; subscribers receive only the signal.
 */
using Prism.Events;

namespace IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents
{
    public class ClearOriginalCallerEvent : PubSubEvent
    {
    }
}
