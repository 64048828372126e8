/*
 * Pub/sub event whose payload is an OmenBroadcastControl value, either Camera or Audio.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.OmenBroadcastModule.Enums;

namespace IXVEVO.Omen.OmenBroadcastModule.Events
{
    public class TeachingTipLaunchEvent : OmenPubSubEventBase<TeachingTipLaunchEvent, OmenBroadcastControl>
    {
    }
}
