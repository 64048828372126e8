/*
 * Declares a generic publish/subscribe event type that carries chassis lighting payloads of type
 * TPayload.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.TyphonLightingModule.Models
{
    internal sealed class ChassisLightingEvents<TPayload> : OmenPubSubEventBase<ChassisLightingEvents<TPayload>, TPayload>
    {
        public ChassisLightingEvents() { }
    }
}
