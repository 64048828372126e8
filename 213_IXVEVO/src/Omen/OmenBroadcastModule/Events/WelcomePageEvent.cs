/*
 * Pub/sub event with no payload, built on the shared OmenPubSubEventBase.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.OmenBroadcastModule.Events
{
    public class WelcomePageEvent : OmenPubSubEventBase<WelcomePageEvent>
    {
    }
}
