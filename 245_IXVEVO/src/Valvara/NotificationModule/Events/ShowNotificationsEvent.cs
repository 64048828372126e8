using IXVEVO.Omen.NotificationModule.Models;
using Prism.Events;
using System;

namespace IXVEVO.Omen.NotificationModule.Events
{
    /// <summary>
    /// ShowNotificationsEvent
    /// </summary>
    public class ShowNotificationsEvent : PubSubEvent
    {
    }

    /// <summary>
    /// DeleteNotificationEvent
    /// </summary>
    public class DeleteNotificationEvent : PubSubEvent<string>
    {
    }

    /// <summary>
    /// TurnOffAlertsEvent
    /// </summary>
    public class TurnOffAlertsEvent : PubSubEvent<Tuple<string, bool>>
    {
    }

    /// <summary>
    /// TurnONAlertsEvent
    /// </summary>
    public class TurnONAlertsEvent : PubSubEvent<Tuple<string, bool>>
    {
    }

    /// <summary>
    /// ShowNewNotificationsPopupEvent
    /// </summary>
    public class ShowNewNotificationsPopupEvent : PubSubEvent
    {
    }

    /// <summary>
    /// NotificationClickEvent
    /// </summary>
    public class NotificationClickEvent : PubSubEvent<NotificationModel>
    {

    }

    /// <summary>
    /// DeleteUserSpecificNotificationEvent
    /// </summary>
    public class DeleteUserSpecificNotificationEvent : PubSubEvent
    {
    }

    /// <summary>
    /// NotificationHandlerEvent
    /// </summary>
    public class NotificationHandlerEvent : PubSubEvent
    {
    }
}
