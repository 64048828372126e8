/*
 * Module pub/sub event, one distinct event type per payload type.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.SystemOptimizerModule.Events
{
    internal sealed class SystemOptimizerEvent<TPayload> : OmenPubSubEventBase<SystemOptimizerEvent<TPayload>, TPayload>
    {

    }
}
