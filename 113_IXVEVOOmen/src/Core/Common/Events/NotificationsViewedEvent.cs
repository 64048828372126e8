namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Event sent when the notifications list has been opened.
    /// </summary>
    public class NotificationsViewedEvent : OmenPubSubEventBase<NotificationsViewedEvent>
    {
    }
}
