/*
 * Gives support messages a generic event type built on the shared pub/sub event base.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Features.Services.Supports.Module.Events
{
    public class SupportsEvents<TPayload> : OmenPubSubEventBase<SupportsEvents<TPayload>, TPayload>
    {
        public SupportsEvents() : base()
        {

        }
    }
}
