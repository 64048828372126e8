using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Published by the application once the entire-region modules are done, so that the Prime bar can show
    /// itself and check notifications.
    /// </summary>
    public class NotificationCheckAsyncEvent : OmenPubSubEventBase<NotificationCheckAsyncEvent>
    {
    }
}
