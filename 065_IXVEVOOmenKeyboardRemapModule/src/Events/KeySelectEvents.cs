/*
 * Generic pub-sub event carrying a TPayload; StateManager publishes UIState values through it.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.KeyboardRemapModule.Events
{
    internal sealed class KeySelectEvents<TPayload> : OmenPubSubEventBase<KeySelectEvents<TPayload>, TPayload>
    {
    }
}
