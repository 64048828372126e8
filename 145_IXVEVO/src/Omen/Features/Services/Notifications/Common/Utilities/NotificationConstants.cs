/*
 * Shared literals for the notification feature: time spans, category and type names, configuration
 * keys, mutex names, display strings and the action words sent by the analytics helpers. Fields
 * that are const are baked into calling assemblies at compile time. Fields that are static
 * readonly are read at run time, so changing a const value requires rebuilding every caller.
 * Values must stay in step with whatever produces or consumes them, such as the ACTION_NS words
 * returned by the notification-service helper.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    using global::IXVEVO.Omen.Core.Common.Utilities;

    /// <summary>
    /// List of constants used by notification service.
    /// </summary>
    public static class NotificationConstants
    {
        public const string NotificationModule = "Notifications";
        /// <summary>
        /// Second-based spans: one day is 24 × 3600 = 86400.
        /// </summary>
        public static readonly int ONEMINUTE_SEC = 60;
        public static readonly int TWOMINUTE_SEC = 120;
        public static readonly int ONEHOUR_SEC = 3600;
        public static readonly int TWOHOUR_SEC = 7200;
        public static readonly int ONEDAY_SEC = 86400;
        public static readonly int ONE_DAY = 1;
        public static readonly int TWO_DAYS = 2;
        public static readonly int ONEWEEK_DAYS = 7;
        public static readonly int TWOWEEKS_DAYS = 14;
        /// <summary>
        /// Fractional day counts; the two-month value is exactly twice the one-month value (2 ×
        /// 30.4 = 60.8).
        /// </summary>
        public static readonly double ONEMONTH_DAYS = 30.4;
        public static readonly double TWOMONTH_DAYS = 60.8;
        public static readonly int ONEYEAR_DAYS = 365;
        public static readonly int TWOYEAR_DAYS = 730;

        public const string GALLERY = "GALLERY";
        public const string GALLERY_PUBLISHED = "GALLERY_PUBLISHED";
        public const string GALLERY_SUBMITTED = "GALLERY_SUBMITTED";
        public const string GALLERY_REJECTED = "GALLERY_REJECTED";
        public const string GALLERY_DEACTIVATED = "GALLERY_DEACTIVATED";
        public const string USER_ACCOUNT_DELETED = "USER_ACCOUNT_DELETED";
        public const string DisconnectedItem = "DisconnectedItem";

        public static readonly string ROUTED_EVENT_ROUTING_STRATEGY = "Tunnel";
        public static readonly string PRIME_BAR_CONTROL_VIEWMODEL = "PrimeBarControlViewModel";
        public static readonly int BATCH_SIZE = 100;
        public static readonly int STATUS_CODE_OK = 200;
        public static readonly double OPACITY_0_7 = 0.70;
        public static readonly double OPACITY_1_0 = 1;

        public static readonly string OMEN_TOAST_NOTIFICATION = "TOAST_NOTIFICATION";
        public static readonly string POLL_FREQUENCY_SEC = "POLL_FREQUENCY_SEC";
        public static readonly string MICROSOFT_CUSTOM_EVENT_ENABLED = "MICROSOFT_CUSTOM_EVENT_ENABLED";
        public static readonly string BLOCK_IN_FULLSCREEN_MODE = "BLOCK_IN_FULLSCREEN_MODE";
        /// <summary>
        /// Typed as double, unlike the int second constants above, so callers can use these
        /// directly in double-based time arithmetic.
        /// </summary>
        public static readonly double POLL_FREQUENCY_DEFAULT_SEC = 86400; // 1440 minutes or 1 day.
        public static readonly double POLL_FREQUENCY_FOCUS_ASSIST_SEC = 60; // 60 seconds
        /// <summary>
        /// 48 × 3600 = 172800 seconds, the same value as DEFAULT_RESHOW_DURATION_SEC.
        /// </summary>
        public static readonly double SILENT_DURATION_SEC = 172800; // 48 hours
        public static readonly int ZERO = 0;
        public static readonly int MAX_HOURS = 23;
        public static readonly int MAX_MIN_SEC = 59;
        public static readonly int DELAY_SEC = 2;

        public const int PIPE_TIMEOUT = 300000;
        public const string NOTIFICATION_TYPE_IN_APP = "IN_APP";
        /// <summary>
        /// These are fixed GUID strings used as mutex names. Any process sharing the mutex must use
        /// the identical string, so they must not be altered.
        /// </summary>
        public static readonly string NOTIFICATION_MUTEX_GUID = "30216614-8dfc-4ebd-b76c-48341d243c2e";
        public static readonly string NOTIFICATION_REPOSITORY_MUTEX_GUID = "1191d11b-9390-40e2-8beb-d263bb856a4f";
        public const string NOTIFICATIONS_SORT_ORDER = "DESC";
        public static readonly int KEEP_EXPIRED_NOTIFICATION_DAYS = 14;

        public static readonly int DEFAULT_RESHOW_DURATION_SEC = 172800; // 48 hour reshow time
        /// <summary>
        /// 7 × 86400 = 604800 seconds.
        /// </summary>
        public static readonly int DEFAULT_SEVEN_DAY_RESHOW_DURATION_SEC = 604800; // 7 day reshow time
        public const string DEFAULT_AVATAR_NAME = "img-avatar-default-small.png";
        public const int TEN_CONSTANT = 10;
        public const int NINETY_NINE_CONSTANT = 99;
        /// <summary>
        /// Used together with NINETY_NINE_CONSTANT above.
        /// </summary>
        public const string NINETY_NINE_PLUS_CONSTANT = "99+";
        public const int THREE_DAYS = 3;
        /// <summary>
        /// Negative one serves as the indefinite-repeat marker.
        /// </summary>
        public const int REPEAT_INDEFINITE_COUNT_NEG_ONE = -1;
        /// <summary>
        /// The message embeds the same token as NOTIFICATION_COUNT_PLACEHOLDER below; the two
        /// strings must match for a replace of that token to fill in the count.
        /// </summary>
        public const string WALLPAPER_COUNT_MESSAGE_CONSTANT = "{{notificationCount}} images have been added to the OMEN Gallery. Go see what's new!";
        public const string NOTIFICATION_COUNT_PLACEHOLDER = "{{notificationCount}}";
        public const string INFO = "INFO";
        public static readonly string TOAST = "TOAST";
        public static readonly string TOAST_AND_IN_APP = "TOAST_AND_IN_APP";
        public static readonly string IN_APP = "IN_APP";
        public const string LOGO = "Logo";
        public const string IN_APP_NOTIFICATIONS_SCREEN_NAME = "Notifications";
        public const string STAGING_DEFULT_LOGO = "https://staging-content.gamehub.example/homepageContent/notification/App_Logo.png";
        public const string PROD_DEFULT_LOGO = "https://content.gamehub.example/homepageContent/notification/App_Logo.png";
        public static readonly int HIGHEST_PRIORITY_NOTIFICATION = -1;
        public const char DELIMETER = '/';
        public const string ACTION_NS_RECEIVED = "received";
        public const string ACTION_NS_SHOWN = "shown";
        public const string ACTION_NS_RESHOW = "reshow";
        /// <summary>
        /// These block and reshow-block words are what SetActionBasedOnNotificationBlockSetting
        /// returns, chosen by the blocked setting and the reshow flag.
        /// </summary>
        public const string ACTION_NS_BLOCKOMEN = "blockOmen";
        public const string ACTION_NS_BLOCKALL = "blockAll";
        public const string ACTION_NS_RESHOWBLOCKOMEN = "reshowBlockOmen";
        public const string ACTION_NS_RESHOWBLOCKALL = "reshowBlockAll";
        public const string ACTION_NS_DISMISSED = "dismissed";
        public const string ACTION_NS_CLICKED = "clicked";
        public const string REQUESTER_GAMER_HANDLE_PLACEHOLDER = "{{ReqGamerHandle}}";
        /// <summary>
        /// Label that GetEventLabel uses for welcome notifications when the welcome toggle is on.
        /// </summary>
        public const string WELCOME_NOTIFICATION_EL = "Welcome_Notification";
        public const string HTTPS = "https://";
        public const string MSSTORE = "ms-windows-store://";
        public const string OMEN_GAMING_HUB = "OMEN Gaming Hub";
    }
}
