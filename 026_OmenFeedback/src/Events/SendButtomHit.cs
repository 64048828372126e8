/*
 * Prism pub/sub event with no payload; subscribers react to its publication.
 */
using Prism.Events;

namespace OmenFeedback.Events
{
    public class SendButtomHit : PubSubEvent
    {

    }
}
