using IXVEVO.Omen.Core.Common.Events;
using NotificationCommonLib.Models;
using System.Collections.Generic;

namespace NotificationCommonLib.Utilities
{
    /// <summary>
    /// Event to raise when receiving new floating message
    /// </summary>
    public class NewFloatingNotificationUpdateEvent : OmenPubSubEventBase<NewFloatingNotificationUpdateEvent, List<Notification>>
    {
    }
}
