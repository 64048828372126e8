using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Published when the notifications popup opens over the page.
    /// </summary>
    public class NotificationsEvent : OmenPubSubEventBase<NotificationsEvent>
    {
    }

    /// <summary>
    /// Published when the notifications popup closes.
    /// </summary>
    public class NotificationPopupCloseEvent : OmenPubSubEventBase<NotificationPopupCloseEvent>
    {
    }
}
