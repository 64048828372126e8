/*
 * Closes the generic pub/sub event base over itself, giving each payload type its own event type.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.Common
{
    public class OmenCommonEvents<TPayload> : OmenPubSubEventBase<OmenCommonEvents<TPayload>, TPayload>
    {
    }
}
