/*
 * Prism pub/sub event whose payload is a single string value.
 */
using Prism.Events;

namespace IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents
{
    public class InstallOasisConfirmEvent : PubSubEvent<string>
    {
    }
}
