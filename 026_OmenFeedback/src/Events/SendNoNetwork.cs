/*
 * Payloadless Prism pub/sub event, raised and handled through an event aggregator.
 */
using Prism.Events;

namespace OmenFeedback.Events
{
    public class SendNoNetwork : PubSubEvent
    {

    }
}
