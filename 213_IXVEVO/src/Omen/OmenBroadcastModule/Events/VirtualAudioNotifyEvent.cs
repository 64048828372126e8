/*
 * Internal sealed generic pub/sub event, usable only inside this assembly.
 */
using Prism.Events;

namespace IXVEVO.Omen.OmenBroadcastModule.Events
{
    internal sealed class VirtualAudioNotifyEvent<TPayload> : Core.Common.Events.OmenPubSubEventBase<VirtualAudioNotifyEvent<TPayload>, TPayload>
    {
    }
}
