/*
 * Declares a publish-subscribe event type that carries LightingEventData and adds no members of
 * its own.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;

namespace IXVEVO.Omen.Core.Common.LightSync.Events;
public class LightSyncEvent : OmenPubSubEventBase<LightSyncEvent, LightingEventData>
{
    public LightSyncEvent() { }
}
