/*
 * Prism event carrying a single bool to subscribers through the aggregator.
 */
using Prism.Events;

namespace IXVEVO.Omen.SharedSettings.Events
{
    public class NetworkStatusChangedEvent : PubSubEvent<bool>
    {
    }
}
