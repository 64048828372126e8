namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Event sent with the number of unseen notifications for the badge.
    /// </summary>
    public class NotificationBadgeUpdateEvent : OmenPubSubEventBase<NotificationBadgeUpdateEvent, int>
    {
    }
}
