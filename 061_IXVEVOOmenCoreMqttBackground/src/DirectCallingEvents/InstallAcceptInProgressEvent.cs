/*
 * Prism pub/sub event whose IncomingCallEventArgs payload carries a user id and party id.
 */
using Prism.Events;

namespace IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents
{
    public class InstallAcceptInProgressEvent : PubSubEvent<IncomingCallEventArgs>
    {
    }
}
