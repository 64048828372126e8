/*
 * Payloadless Prism event; subscribers respond when it is published.
 */
using Prism.Events;

namespace OmenFeedback.Events
{
    public class ShowFeedbackForm : PubSubEvent
    {

    }
}
