/*
 * Declares a payload-free publish/subscribe event, raised when the privacy dialog is closed.
 */
using Prism.Events;

namespace IXVEVO.Omen.PrivacyModule.Events
{
    public class PrivacyClosedEvent : PubSubEvent
    {
    }
}
