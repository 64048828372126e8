/*
 * Holds the string constants used for analytics within this assembly. They are a step label, a
 * module name, route-style view and settings names that each begin with "/", and the literal
 * strings used to report true/false and yes/no values.
 */
#region Namespace


#endregion

namespace IXVEVO.UnifiedLogin.Utilities
{
    internal class AnalyticsLibraryConstants
    {
        internal const string STEP_LABEL = "NA";

        internal const string OasisModuleName = "Oasis";

        /// <summary>
        /// Each path names one screen or notification-settings page; keep the leading "/" and the
        /// exact spelling, since the values are used as plain strings.
        /// </summary>
        internal const string AvatarEdit = "/editavatar";
        internal const string SignInView = "/signin";
        internal const string SocialPrivacy = "/socialprivacy";
        internal const string NotificationSettings = "/notificationsettings";
        internal const string RewardNotificationSettings = "/rewards_notification_settings";
        internal const string AlertEventsNotificationSettings = "/events_notification_settings";
        internal const string AppUpdatesNotificationSettings = "/app_announcement_notification_settings";
        internal const string FeatureUpdatesNotificationSettings = "/feature_updates_notification_settings";
        internal const string FriendRequestsNotificationSettings = "/friend_requests_notification_settings";
        internal const string MissedCallNotificationSettings = "/missed_call_notification_settings";
        internal const string PersonalizedRecommendationsSettings = "/personalized_recommendations_notification_settings";
        internal const string SetGamerhandleNameView = "/setgamerhandle";
        internal const string Social = "Social";
        /// <summary>
        /// Capitalised text values, not bool literals.
        /// </summary>
        internal const string True = "True";
        internal const string False = "False";
        internal const string Yes = "Yes";
        internal const string No = "No";
    }
}
