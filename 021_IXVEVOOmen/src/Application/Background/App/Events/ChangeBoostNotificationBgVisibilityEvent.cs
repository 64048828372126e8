/*
 * Prism pub/sub event that delivers one bool to each subscriber.
 */
using Prism.Events;

namespace IXVEVO.Omen.Application.Background.App.Events
{
    public class ChangeBoostNotificationBgVisibilityEvent : PubSubEvent<bool>
    {
    }
}
