/*
 * Module-internal pub/sub event carrying a TPayload, built on OmenPubSubEventBase.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.OMENOverclockingModule.Commons.Events
{
    internal sealed class OMENOverclockingEvents<TPayload> : OmenPubSubEventBase<OMENOverclockingEvents<TPayload>, TPayload>
    {
    }
}
