/*
 * Prism pub/sub event without data; publishing it simply notifies subscribers.
 */
using Prism.Events;

namespace OmenFeedback.Events
{
    public class SetFeedbackFormControlFocus : PubSubEvent
    {

    }
}
