/*
 * Typed pub/sub event; each payload type gets its own channel.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    internal sealed class KBBaseLightingEvents<TPayload> : OmenPubSubEventBase<KBBaseLightingEvents<TPayload>, TPayload>
    {
    }
}
