/*
 * Pub/sub event type carrying EventData payloads; all its behaviour comes from
 * OmenPubSubEventBase.
 */
using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Enums;
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Models
{
    internal sealed class AccessoryKeyboardLightingV3Event : OmenPubSubEventBase<AccessoryKeyboardLightingV3Event, EventData>
    {
    }
}
