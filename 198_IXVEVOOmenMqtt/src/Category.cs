/*
 * Holds the string values used for a notification's Category and SubCategory: one class of
 * top-level categories, plus one class of subcategories for each category family. The values are
 * plain strings, so nothing ties a subcategory to its category; the notification subclasses or
 * their callers choose the pair. Every value is a static readonly field rather than a const, so
 * none can be used as a switch case label or an attribute argument, and they are compared as
 * ordinary strings.
 */
namespace IXVEVO.Omen.Mqtt
{
    public static class Category
    {
        public static readonly string DIRECT_CALLING = "DIRECT_CALLING";

        public static readonly string FRIEND_SOCIAL = "FRIEND_SOCIAL";

        public static readonly string FRIEND_REQUEST = "FRIEND_REQUEST";

        public static readonly string FEATURE_UPDATES = "FEATURE_UPDATES";

        public static readonly string ALERTS_AND_EVENTS = "ALERTS_AND_EVENTS";

        public static readonly string APP_UPDATES = "APP_UPDATES";

        public static readonly string REWARDS = "REWARDS";

        public static readonly string GALLERY = "GALLERY";

        public static readonly string USER_ACCOUNT_UPDATE = "USER_ACCOUNT_UPDATE";
    }

    /// <summary>
    /// These are the direct-calling subcategories. CancelNotification, CeaseNotification,
    /// InviteNotification, MissedCallNotification and ResponseNotification each hard-code one of
    /// these five.
    /// </summary>
    public static class DirectCallSubCategory
    {
        public static readonly string INVITE = "INVITE";

        public static readonly string RESPONSE = "RESPONSE";

        public static readonly string CEASE = "CEASE";

        public static readonly string CANCEL = "CANCEL";

        public static readonly string MISSEDCALL = "MISSEDCALL";
    }

    public static class FriendSocialSubCategory
    {
        public static readonly string STATE_CHANGE = "STATE_CHANGE";

        public static readonly string RELATION_CHANGE = "RELATION_CHANGE";

        public static readonly string BLOCK = "BLOCK";

        public static readonly string UNBLOCK = "UNBLOCK";

        public static readonly string GAMERHANDLE_AVATAR_CHANGE = "GAMERHANDLE_AVATAR_CHANGE";

        public static readonly string SOCIAL_PRIVACY_CHANGE = "SOCIAL_PRIVACY_CHANGE";

        public static readonly string REMOVED = "REMOVED";

        /// <summary>
        /// From here on, the field names drop the REQUEST_ prefix that their values keep; for
        /// example, RECEIVED holds "REQUEST_RECEIVED". Compare against the value, not the field
        /// name.
        /// </summary>
        public static readonly string RECEIVED = "REQUEST_RECEIVED";

        public static readonly string ACCEPTED = "REQUEST_ACCEPTED";

        public static readonly string DECLINED = "REQUEST_DECLINED";

        public static readonly string RECALL = "REQUEST_RECALL";

        public static readonly string ACCEPTED_ACK = "REQUEST_ACCEPTED_ACK";

        public static readonly string GAME_INFORMATION_PRIVACY_CHANGE = "GAME_INFORMATION_PRIVACY_CHANGE";

        public static readonly string USER_DELETED = "USER_DELETED";
    }

    public static class GallerySubCategory
    {
        public static readonly string GALLERY_GLOBAL_PUBLISHED = "GALLERY_GLOBAL_PUBLISHED";

        public static readonly string GALLERY_PUBLISHED = "GALLERY_PUBLISHED";

        public static readonly string GALLERY_SUBMITTED = "GALLERY_SUBMITTED";

        public static readonly string GALLERY_DELETED = "GALLERY_DELETED";

        public static readonly string GALLERY_REMOVED = "GALLERY_REMOVED";

        public static readonly string GALLERY_REJECTED = "GALLERY_REJECTED";

        public static readonly string GALLERY_REJECTED_AV = "GALLERY_REJECTED_AV";

        public static readonly string GALLERY_DEACTIVATED = "GALLERY_DEACTIVATED";

        public static readonly string GALLERY_ACTION_REQUIRED = "GALLERY_ACTION_REQUIRED";
    }

    public static class FeatureUpdatesSubCategory
    {
        /// <summary>
        /// This is the same string as Category.FEATURE_UPDATES, so the category and subcategory
        /// fields can carry identical text.
        /// </summary>
        public static readonly string FEATURE_UPDATES = "FEATURE_UPDATES";
    }

    public static class AppUpdatesSubCategory
    {
        public static readonly string VERSION_UPDATES = "VERSION_UPDATES";
    }

    public static class AlertsEventsSubCategory
    {
        /// <summary>
        /// This is equal in text to Category.ALERTS_AND_EVENTS; which one is meant depends on the
        /// field it is stored in.
        /// </summary>
        public static readonly string ALERTS_AND_EVENTS = "ALERTS_AND_EVENTS";

        public static readonly string OFFENSIVE_GH_DEACTIVATED = "OFFENSIVE_GH_DEACTIVATED";
    }

    public static class RewardsSubCategory
    {
        /// <summary>
        /// Like FEATURE_UPDATES, the only rewards subcategory repeats its category's string.
        /// </summary>
        public static readonly string REWARDS = "REWARDS";
    }

    public static class UserAccountUpdateSubCategory
    {
        public static readonly string USER_ACCOUNT_DELETED = "USER_ACCOUNT_DELETED";
    }

}
