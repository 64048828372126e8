/*
 * String constants for notification category keys; FRIEND_REQUEST holds the value FRIEND_SOCIAL,
 * so comparisons must use the value, not the constant's name.
 */
namespace IXVEVO.Omen.SharedSettings.Models
{
    public class NotificationCategory
    {
        public const string ALERTS_AND_EVENTS = "ALERTS_AND_EVENTS";
        public const string FRIEND_REQUEST = "FRIEND_SOCIAL";
        public const string APP_UPDATES = "APP_UPDATES";
        public const string FEATURE_UPDATES = "FEATURE_UPDATES";
        public const string EVENT_BASED = "EVENT_BASED";
        public const string WELCOME = "WELCOME";
        public const string GALLERY = "GALLERY";
        public const string REWARDS = "REWARDS";
    }
}
