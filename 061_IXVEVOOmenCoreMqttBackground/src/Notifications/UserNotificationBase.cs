/*
 * Base for notification handlers. Subclasses implement ProcessNotification and use the protected
 * helpers to build a Notification from a BaseNotification, raise it as a toast, or relay a message
 * to the foreground. A foreground relay wraps a function-type string and the message in an
 * MqttBgRevMsg and publishes it through the shared Event.Instance pub/sub event.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Mqtt;
using Prism.Events;
using System;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.IMqtt;
using IXVEVO.Omen.Core.Utilities;
using BaseNotification = IXVEVO.Omen.Mqtt.BaseNotification;
#region Internal Namespaces
using Event = IXVEVO.Omen.Core.Common.Events.OmenPubSubEventBase<IXVEVO.Omen.Features.Services.Notifications.Common.Utilities.SendToForegroundEvent, object>;

#endregion
#region External Nuget Namespace
using OMENEventSource = IXVEVO.Omen.Core.Common.Utilities.OMENEventSource;
#endregion
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Mqtt.Background.Notifications
{
    public abstract class UserNotificationBase
    {
        /// <summary>
        /// Process Base Notification
        /// </summary>
        /// <param name="baseNotification"></param>
        public abstract void ProcessNotification(BaseNotification baseNotification, IFeatureToggle featureToggle, IEventAggregator eventAggregator);

        /// <summary>
        /// Converts BaseNotification to Notification
        /// </summary>
        /// <param name="baseNotification"></param>
        /// <returns></returns>
        protected static Notification FromBaseNotification(BaseNotification baseNotification)
        {
            // CreatedAt supplies both ActiveFromTimestamp and CreatedAt; a value that
            // Convert.ToInt64 can't convert throws to the caller.
            var activeFrom = Convert.ToInt64(baseNotification.CreatedAt);
            return new Notification
            {
                ActiveFromTimestamp = activeFrom,
                Category = baseNotification.Category,
                ClientVisibility = baseNotification.ClientVisibility,
                Content = JsonConvert.SerializeObject(baseNotification),
                CreatedAt = activeFrom,
                ExpiryTimeStamp = Convert.ToInt64(baseNotification.ExpirationTimestamp),
                ID = baseNotification.NotificationId,
                OriginatedBy = baseNotification.OriginatedBy,
                RequesterClientId = (baseNotification.Requester as Requester)?.UserId ?? string.Empty,
                SubCategory = baseNotification.SubCategory,
                UserId = baseNotification.UserId
            };
        }


        /// <summary>
        /// Exceptions here are not caught and propagate to the caller, which in
        /// OtherOmenNotifications is the try block of SendOmenBaseNotification.
        /// </summary>
        protected void SendUserNotification(Notification notification)
        {            
            OMENEventSource.Log.Info($"SendUserNotification: SendUserNotification");

            // Each call uses a new helper. The requester id is adjusted and MainCategory is set to
            // UIDriven before the toast is parsed and fired, so the toast step sees both changes.
            var helper = new NotificationMessageHelper();
            helper.AdjustRequesterId(notification);
            notification.MainCategory = Features.Services.Notifications.Common.Enums.NotificationMainCategory.UIDriven;
            helper.ParseNotificationAndFireToast(notification);
        }

        protected void SendMessageToForeground(string functionType, IMessage message)
        {
            // The function type tells the foreground how to handle the message, which is passed on
            // unchanged as SendParameter.
            SendMessageToForeground(new MqttBgRevMsg { FuncType = functionType, SendParameter = message });
        }

        private void SendMessageToForeground(MqttBgRevMsg message)
        {
            // Publishes on the singleton event, so every subscriber to SendToForegroundEvent
            // receives the message.
            Event.Instance.Publish(message);
        }
    }
}
