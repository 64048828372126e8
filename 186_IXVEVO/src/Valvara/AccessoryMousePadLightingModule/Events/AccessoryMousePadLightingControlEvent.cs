/*
 * A pub-sub event for this module; each payload type gives a distinct event type.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Events
{ 
    internal sealed class AccessoryMousePadLightingControlEvent<TPayload> : OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<TPayload>, TPayload>
    {
    }
}
