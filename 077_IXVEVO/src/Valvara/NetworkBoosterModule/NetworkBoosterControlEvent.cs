using IXVEVO.Valvara.Core.Common.Events;

namespace IXVEVO.Valvara.NetworkBoosterModule
{
    /// <summary>
    /// Each TPayload closes a separate event type, so publisher and subscriber must use the same
    /// payload type.
    /// </summary>
    internal class NetworkBoosterControlEvent<TPayload> : ValvaraPubSubEventBase<NetworkBoosterControlEvent<TPayload>, TPayload>
    {
    }
}
