/*
 * Event type carrying a TPayload, derived from OmenPubSubEventBase with itself as its first type
 * argument.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.OverclockingModule.Models
{
    internal sealed class OverclockingIntelEvent<TPayload> : OmenPubSubEventBase<OverclockingIntelEvent<TPayload>, TPayload>
	{
        public OverclockingIntelEvent() { }
    }
}
