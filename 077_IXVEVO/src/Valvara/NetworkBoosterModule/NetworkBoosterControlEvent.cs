/*
 * Declares an internal Omen pub/sub event whose payload type is chosen per use.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.NetworkBoosterModule
{
    internal class NetworkBoosterControlEvent<TPayload> : OmenPubSubEventBase<NetworkBoosterControlEvent<TPayload>, TPayload>
    {
    }
}
