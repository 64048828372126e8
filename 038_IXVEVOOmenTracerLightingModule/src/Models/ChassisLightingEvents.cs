/*
 * Event type for sending chassis lighting payloads of type TPayload between components.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.TracerLightingModule.Models
{
    internal sealed class ChassisLightingEvents<TPayload> : OmenPubSubEventBase<ChassisLightingEvents<TPayload>, TPayload>
    {
    }
}
