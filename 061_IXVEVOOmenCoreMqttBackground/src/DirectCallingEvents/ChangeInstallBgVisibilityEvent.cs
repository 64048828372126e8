/*
 * Prism pub/sub event whose payload is a single boolean flag.
 */
using Prism.Events;

namespace IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents
{
    public class ChangeInstallBgVisibilityEvent : PubSubEvent<bool>
    {
    }
}
