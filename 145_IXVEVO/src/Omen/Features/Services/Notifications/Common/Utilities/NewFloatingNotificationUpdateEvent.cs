namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    using System.Collections.Generic;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Features.Services.Notifications.Common.Models;

    /// <summary>
    /// Floating Notification Update Event class.
    /// </summary>
    public class NewFloatingNotificationUpdateEvent : OmenPubSubEventBase<NewFloatingNotificationUpdateEvent, List<Notification>>
    {
    }
}
