/*
 * Pub/sub event with no payload, built on OmenPubSubEventBase.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.OmenBroadcastModule.Events
{
    public class TeachingTipCloseEvent : OmenPubSubEventBase<TeachingTipCloseEvent>
    {
    }
}
