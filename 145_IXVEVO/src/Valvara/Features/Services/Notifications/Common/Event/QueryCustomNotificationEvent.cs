/*
 * Declares a payload-free Prism event, so publishing it signals subscribers without passing them
 * any data.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Event
{
    using Prism.Events;

    public class QueryCustomNotificationEvent : PubSubEvent
    {
        public QueryCustomNotificationEvent()
        {
        }
    }
}
