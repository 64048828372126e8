/*
 * Pub/sub event carrying a TeachingTipData payload: control, action kind and index.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.OmenBroadcastModule.Structs;

namespace IXVEVO.Omen.OmenBroadcastModule.Events
{
    public class TeachingTipChangedEvent : OmenPubSubEventBase<TeachingTipChangedEvent, TeachingTipData>
    {
    }
}
