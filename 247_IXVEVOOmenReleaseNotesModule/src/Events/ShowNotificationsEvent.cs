/*
 * Prism event with no payload that asks listeners to reload the notifications list.
 */
using Prism.Events;

namespace IXVEVO.Omen.ReleaseNotesModule.Events
{
    public class ShowNotificationsEvent : PubSubEvent
    {
    }
}
