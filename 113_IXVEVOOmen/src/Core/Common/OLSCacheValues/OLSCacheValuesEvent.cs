/*
 * Pub/sub event type that adds nothing to its base and passes itself as the base's type argument.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.Common.OLSCacheValues
{
    public class OLSCacheValuesEvent : OmenPubSubEventBase<OLSCacheValuesEvent>
    {
        public OLSCacheValuesEvent()
        {
        }
    }
}
