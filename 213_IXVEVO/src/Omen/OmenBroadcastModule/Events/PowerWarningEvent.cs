/*
 * Generic pub/sub event; each payload type argument yields a distinct event.
 */
using Prism.Events;

namespace IXVEVO.Omen.OmenBroadcastModule.Events
{
    public class PowerWarningEvent<TPayload> : Core.Common.Events.OmenPubSubEventBase<PowerWarningEvent<TPayload>, TPayload>
    {
    }
}
