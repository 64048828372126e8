/*
 * Maps a notification category string to the handler that processes it. Friend-social and
 * direct-calling notifications get dedicated handlers, seven other categories share
 * OtherOmenNotifications, and any unknown category yields null. A new handler instance is created
 * on each call.
 */
namespace IXVEVO.Omen.Core.Mqtt.Background.Notifications
{
    public class UserNotificationBaseWrapper
    {
        public UserNotificationBase GetUserNotificationBaseObj(string notificationCategory)
        {
            switch (notificationCategory)
            {
                case "FRIEND_SOCIAL":
                    return new FriendSocialNotifications();
                case "DIRECT_CALLING":
                    return new DirectCallingNotifications();
                case "GALLERY":
                case "ALERTS_AND_EVENTS":
                case "APP_UPDATES":
                case "FEATURE_UPDATES":
                case "FRIEND_REQUEST":
                case "REWARDS":
                case "USER_ACCOUNT_UPDATE":
                    return new OtherOmenNotifications();
                default:
                    // Callers must check for null here before calling ProcessNotification on the
                    // result.
                    return null;
            }
        }
    }
}
