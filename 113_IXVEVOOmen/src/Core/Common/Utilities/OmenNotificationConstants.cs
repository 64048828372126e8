namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Keys of the notification settings and of the notification config file, e.g.
    /// {"BlacklistedCategories":[{"CountryCode":"SG","Notification_BlackList":["hp_driver_engine_update"]}]}
    /// </summary>
    public static class OmenNotificationConstants
    {
        public const string BLACK_LISTED_NOTIFICATIONS = "BlackListedNotifications";
        public const string BLOCK_ALL_NOTIFICATION_CATEGORIES = "ALL";
        public const string USER_NOTIFICATION = "UserNotification";
        public const string BLACK_LISTED_COUNTRIES = "BlacklistedCategories";
        public const string COUNTRY_CODE = "CountryCode";
        public const string BLACK_LISTED_CATEGORIES = "Notification_BlackList";

        /// <summary>
        /// Day windows of the app launch statistics.
        /// </summary>
        public enum AppLaunchDays
        {
            ALLTIME = -1,
            FIRSTLAUNCH = 0
        }
    }
}
