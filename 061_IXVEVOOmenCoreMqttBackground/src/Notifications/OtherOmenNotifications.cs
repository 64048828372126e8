/*
 * Handles notifications for the user-notification flow. ProcessNotification stores the feature
 * toggle, shows the notification as a toast when user notifications are enabled, then relays it to
 * the foreground for two sub-categories, each under a fixed function-type string.
 * ProcessChangePasswordNotification relays a raw message to the foreground under its own function
 * type. _featureToggle is written by ProcessNotification and read by SendOmenBaseNotification, so
 * the toast step depends on that assignment happening first. Errors are caught and logged, and a
 * failure in the toast step doesn't stop the sub-category checks.
 */
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.IMqtt;
using IXVEVO.Omen.Mqtt;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
#region Internal Namespaces

using Action = IXVEVO.Omen.Mqtt.Action;

#endregion

#region External Nuget Namespace

using OMENEventSource = IXVEVO.Omen.Core.Common.Utilities.OMENEventSource;

#endregion

namespace IXVEVO.Omen.Core.Mqtt.Background.Notifications
{
    public class OtherOmenNotifications : UserNotificationBase
    {
        #region private member variable        

        /// <summary>
        /// Holds the toggle from the latest ProcessNotification call; it stays null until that
        /// method has run.
        /// </summary>
        private IFeatureToggle _featureToggle;

        #endregion     

        /// <summary>
        /// Process notification
        /// </summary>
        /// <param name="baseNotification"></param>
        public override void ProcessNotification(BaseNotification baseNotification, IFeatureToggle featureToggle, Prism.Events.IEventAggregator eventAggregator)
        {
            try
            {
                OMENEventSource.Log.Info($"ProcessNotification: ProcessNotification");

                // Must be assigned before SendOmenBaseNotification, which reads the field.
                _featureToggle = featureToggle;

                // If the input isn't an OmenBaseNotification this is null, and the conversion then
                // throws ArgumentNullException inside SendOmenBaseNotification, where it is
                // logged. The sub-category checks below still run.
                var omenBaseNotification = baseNotification as OmenBaseNotification;
                SendOmenBaseNotification(omenBaseNotification);
                // The two checks are independent, so a sub-category matching both would trigger
                // both relays; a null SubCategory throws here and is logged by the outer catch.
                if (baseNotification.SubCategory.Equals(AlertsEventsSubCategory.OFFENSIVE_GH_DEACTIVATED))
                {
                    SetOffensiveGamerHandleFlag(omenBaseNotification);
                }
                if (baseNotification.SubCategory.Equals(UserAccountUpdateSubCategory.USER_ACCOUNT_DELETED))
                {
                    SendUserAccountDeletedMsg(omenBaseNotification);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"ProcessNotification: Error in ProcessNotification: { ex.Message}");
            }
        }

        /// <summary>
        /// ProcessChangePasswordNotification
        /// </summary>
        /// <param name="message"></param>
        public void ProcessChangePasswordNotification(IMessage message)
        {
            try
            {
                OMENEventSource.Log.Info($"ProcessNotification: ProcessNotification ChangePassword");

                LogUserOutForegroundChangePassword(message);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"ProcessNotification: Error in ProcessNotification: { ex.Message}");
            }
        }

        private void SendOmenBaseNotification(OmenBaseNotification omenBaseNotification)
        {
            try
            {
                // When the toggle is off, no toast is raised, but the sub-category relays in
                // ProcessNotification still happen.
                if (_featureToggle.ShouldEnableUserNotification())
                {
                    OMENEventSource.Log.Info($"SendOmenBaseNotification: SendOmenBaseNotification");

                    var notification = FromOmenBaseNotification(omenBaseNotification);
                    SendUserNotification(notification);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"SendOmenBaseNotification: Error in SendOmenBaseNotification: { ex.Message}");
            }
        }

        /// <summary>
        /// Builds the same Notification as NotificationMapper.FromOmenBaseNotification, but also
        /// writes an info log entry. For example, a notification without MessageDetails gets empty
        /// Title and Message and UseMessageTemplate set to true.
        /// </summary>
        internal static Features.Services.Notifications.Common.Models.Notification FromOmenBaseNotification(OmenBaseNotification omenBaseNotification)
        {
            if (omenBaseNotification == null)
            {
                throw new ArgumentNullException(nameof(omenBaseNotification));
            }

            OMENEventSource.Log.Info($"FromOmenBaseNotification: FromOmenBaseNotification");

            var notification = FromBaseNotification(omenBaseNotification);
            notification.NotificationType = NotificationConstants.TOAST_AND_IN_APP;
            notification.PromotedPage = omenBaseNotification.Action?.PromotedPage;
            notification.PromotedPageSecondLevel = omenBaseNotification.Action?.PromotedPageSecondLevel;
            notification.Message = omenBaseNotification.MessageDetails?.Description ?? string.Empty;
            notification.RequesterAvatarName = omenBaseNotification.MessageDetails?.IconUrl ?? string.Empty;
            notification.Title = omenBaseNotification.MessageDetails?.Title ?? string.Empty;
            notification.UseMessageTemplate = omenBaseNotification.MessageDetails == null;
            if (omenBaseNotification.AdditionalProps != null)
            {
                notification.AdditionalProps = JsonConvert.SerializeObject(omenBaseNotification.AdditionalProps);
            }

            return notification;
        }

        private void SetOffensiveGamerHandleFlag(OmenBaseNotification omenBaseNotification)
        {
            // The string is the function type the foreground receives; the whole notification
            // travels as the parameter.
            SendMessageToForeground("offensive_gh_deactivated_message_popup", omenBaseNotification);
        }

        private void SendUserAccountDeletedMsg(OmenBaseNotification omenBaseNotification)
        {
            SendMessageToForeground("UserAccountUpdateMqttTopicPublished", omenBaseNotification);
        }

        /// <summary>
        /// Log User out from foreground
        /// </summary>
        /// <param name="message"></param>
        private void LogUserOutForegroundChangePassword(IMessage message)
        {
            // Unlike the other relays, this passes the incoming IMessage as is, with no conversion
            // to OmenBaseNotification.
            SendMessageToForeground("PasswordChangedUserLogoutMqttTopicPublished", message);
        }
    }
}
