/*
 * A Prism event with no payload, so publishing it acts only as a signal.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    public class UpdateCollectionEvent : PubSubEvent
    {
    }
}
