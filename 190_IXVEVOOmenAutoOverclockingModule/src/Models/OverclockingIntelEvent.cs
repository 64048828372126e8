/*
 * Generic publish-subscribe event type whose behaviour comes entirely from OmenPubSubEventBase.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    internal class OverclockingIntelEvent<TPayload> : OmenPubSubEventBase<OverclockingIntelEvent<TPayload>, TPayload>
    {
    }
}
