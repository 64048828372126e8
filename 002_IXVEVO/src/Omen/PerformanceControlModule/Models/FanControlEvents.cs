/*
 * Declares a sealed event type for each payload type, adding no members.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.PerformanceControlModule.Models
{
    sealed class FanControlEvents<TPayload> : OmenPubSubEventBase<FanControlEvents<TPayload>, TPayload>
    {
    }
}
