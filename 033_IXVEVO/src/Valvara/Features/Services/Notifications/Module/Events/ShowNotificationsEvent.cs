/*
 * Declares Prism PubSubEvent types that act as typed messages through an event aggregator.
 * Subscribers receive no payload, a string, a string and bool pair, or a NotificationModel.
 * NotificationModel publishes NotificationClickEvent with itself as the payload.
 */
using IXVEVO.Omen.Features.Services.Notifications.Module.Models;
using Prism.Events;
using System;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Events
{
    public class ShowNotificationsEvent : PubSubEvent
    {
    }

    #region DeleteNotificationEvent
    public class DeleteNotificationEvent : PubSubEvent<string>
    {
    }

    /// <summary>
    /// The Tuple carries a string and a bool. Subscribers read them as Item1 and Item2, because
    /// Tuple has no named fields.
    /// </summary>
    public class TurnOffAlertsEvent : PubSubEvent<Tuple<string, bool>>
    {
    }

    public class TurnONAlertsEvent : PubSubEvent<Tuple<string, bool>>
    {
    }
    #endregion

    #region NewNotificationHandlerCodeEvent      
    public class ShowNewNotificationsPopupEvent : PubSubEvent
    {   
    }
    #endregion
    #region NotificationClickEvent
    public class NotificationClickEvent : PubSubEvent<NotificationModel>
    {
    }
    #endregion

    public class DeleteUserSpecificNotificationEvent : PubSubEvent
    {
    }

    public class NotificationHandlerEvent : PubSubEvent
    {
    }
}
