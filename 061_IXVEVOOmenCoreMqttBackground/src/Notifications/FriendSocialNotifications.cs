/*
 * Handles friend-social notifications in two stages. First, every notification is forwarded to the
 * foreground under the "FriendsMqttTopicPublished" topic. Then, if IsNotificationProcessingAllowed
 * passes and the feature toggle enables user notifications, it is turned into a toast-and-in-app
 * user notification. ProcessNotification stores the toggle in a field, and SendFriendNotification
 * reads it later, so that private method depends on ProcessNotification running first.
 * FromFriendSocialNotification is a static mapper that copies the promoted pages and serializes
 * any additional props.
 */
using IXVEVO.Omen.IMqtt;
using IXVEVO.Omen.Mqtt;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using System;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Mqtt.Background.Notifications
{
    public class FriendSocialNotifications : UserNotificationBase
    {
        /// <summary>
        /// Overwritten on each ProcessNotification call, so the instance keeps only the last toggle
        /// it was given.
        /// </summary>
        private Utilities.IFeatureToggle _featureToggle;

        public override void ProcessNotification(BaseNotification baseNotification, Utilities.IFeatureToggle featureToggle, IEventAggregator eventAggregator)
        {
            this.LogInfo("--- ProcessNotification ---");
            _featureToggle = featureToggle;
            // Expects a FriendSocialNotification. The as-cast yields null for any other type, and
            // SubCategory is read from the result below without a check.
            FriendSocialNotification friendSocialNotification = baseNotification as FriendSocialNotification;
            // The forward happens before any filtering, so the foreground receives every update,
            // including ones that are later suppressed.
            SendFriendsUpdateToForeground(friendSocialNotification);
            this.LogInfo("--- ProcessNotification; after SendFriendsUpdateToForeground ---");


            // This subcategory is only logged here; it does not change what happens next.
            if (friendSocialNotification.SubCategory.Equals(FriendSocialSubCategory.GAME_INFORMATION_PRIVACY_CHANGE.ToString()))
            {
                this.LogInfo("---Game information privacy message was processed! ---");
            }


            if (IsNotificationProcessingAllowed(friendSocialNotification))
            {
                this.LogInfo("--- notification processing is allowed! ---");
                SendFriendNotification(friendSocialNotification);
                this.LogInfo("--- friend notification totally sent! ---");
            }

            this.LogInfo("--- ProcessNotification at the very end! ---");
        }

        /// <summary>
        /// Example with receiver "a": if the requester is "a", an ack is allowed and any other
        /// subcategory is suppressed. If the requester is "b" or missing, an ack is suppressed and
        /// any other subcategory is allowed. Categories outside FRIEND_SOCIAL are always rejected.
        /// </summary>
        public bool IsNotificationProcessingAllowed(INotification notification)
        {
            this.LogInfo("--- IsNotificationProcessingAllowed ---");

            // Membership test against the FRIEND_SOCIAL value of Category, using that value's
            // Contains.
            if (IXVEVO.Omen.Mqtt.Category.FRIEND_SOCIAL.Contains(notification.Category))
            {
                this.LogInfo("--- friend social contains category ---");

                // A missing requester, or one that is not a Requester, becomes an empty id rather
                // than null.
                var fromUserId = (notification.Requester as IXVEVO.Omen.Mqtt.Requester)?.UserId ?? string.Empty;

                if (notification.SubCategory.Equals("REQUEST_ACCEPTED_ACK"))
                {
                    this.LogInfo("--- notification subcategory equals request accepted ack ---");

                    // An ack is shown only to the user who is also its requester. With no
                    // requester id, this is false unless UserId is itself empty.
                    return notification.UserId.Equals(fromUserId);
                }

                // The IsNullOrEmpty check treats a missing requester as a different user, so such
                // notifications pass.
                if (!string.IsNullOrEmpty(fromUserId) && notification.UserId.Equals(fromUserId))
                {
                    this.LogInfo("--- requester and receiver is the same ---");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Throws on null input. A null Action leaves both promoted pages as empty strings rather
        /// than null.
        /// </summary>
        internal static Notification FromFriendSocialNotification(FriendSocialNotification friendSocialNotification)
        {
            OMENEventSource.Log.Info($"--- FromFriendSocialNotification --- {friendSocialNotification != null}");

            if (friendSocialNotification == null)
                throw new ArgumentNullException(nameof(friendSocialNotification));

            Notification userNotification = FromBaseNotification(friendSocialNotification);

            userNotification.NotificationType = NotificationConstants.TOAST_AND_IN_APP;
            userNotification.PromotedPage = friendSocialNotification.Action?.PromotedPage ?? string.Empty;
            userNotification.PromotedPageSecondLevel = friendSocialNotification.Action?.PromotedPageSecondLevel ?? string.Empty;
            userNotification.UseMessageTemplate = true;

            // When AdditionalProps is null, the value set by FromBaseNotification is left as it
            // is; otherwise it is replaced by a JSON string.
            if (friendSocialNotification.AdditionalProps != null)
            {
                OMENEventSource.Log.Info("--- friendSocialNotification additional props aren't null! ---");
                
                userNotification.AdditionalProps = JsonConvert.SerializeObject(friendSocialNotification.AdditionalProps);
            }
            OMENEventSource.Log.Info("--- FromFriendSocialNotification return ---");
            return userNotification;
        }

        private void SendFriendNotification(FriendSocialNotification friendSocialNotification)
        {
            // When the toggle is off nothing is sent, although the foreground forward has already
            // happened.
            if (_featureToggle.ShouldEnableUserNotification())
            {
                var userNotification = FromFriendSocialNotification(friendSocialNotification);
                SendUserNotification(userNotification);
            }
        }

        /// <summary>
        /// Sends the raw message, not the mapped Notification, under a fixed topic name.
        /// </summary>
        private void SendFriendsUpdateToForeground(IMessage message)
        {
            SendMessageToForeground("FriendsMqttTopicPublished", message);
        }
    }
}
