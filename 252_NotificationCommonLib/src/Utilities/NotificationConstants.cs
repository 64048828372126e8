/*
 * Shared values for the notification library: analytics action names, notification type strings,
 * settings keys, message templates, time spans and display numbers. Members declared const are
 * copied into calling assemblies at compile time, so changing one means rebuilding those callers.
 * Static readonly members are read at run time instead. Most time spans carry their unit in the
 * name, seconds (_SEC) or days (_DAYS).
 */
namespace NotificationCommonLib.Utilities
{
    /// <summary>
    /// A static class holding only constants and static readonly fields, so it cannot be
    /// instantiated.
    /// </summary>
    public static class NotificationConstants
    {
        /// <summary>
        /// Notification Module
        /// </summary>
        public const string NotificationModule = "Notifications";

        /// <summary>
        /// GALLERY constant.
        /// </summary>
        public const string GALLERY = "GALLERY";

        /// <summary>
        /// GALLERY_PUBLISHED constant.
        /// </summary>
        public const string GALLERY_PUBLISHED = "GALLERY_PUBLISHED";

        /// <summary>
        /// GALLERY_SUBMITTED constant.
        /// </summary>
        public const string GALLERY_SUBMITTED = "GALLERY_SUBMITTED";

        /// <summary>
        /// GALLERY_REJECTED constant.
        /// </summary>
        public const string GALLERY_REJECTED = "GALLERY_REJECTED";

        /// <summary>
        /// GALLERY_DEACTIVATED constant.
        /// </summary>
        public const string GALLERY_DEACTIVATED = "GALLERY_DEACTIVATED";

        /// <summary>
        /// USER_ACCOUNT_DELETED constant.
        /// </summary>
        public const string USER_ACCOUNT_DELETED = "USER_ACCOUNT_DELETED";

        public const string DisconnectedItem = "DisconnectedItem";


        /// <summary>
        /// Named pipe timeout .
        /// </summary>
        public const int PIPE_TIMEOUT = 300000;


        /// <summary>
        /// Holds the same value as IN_APP below.
        /// </summary>
        public const string NOTIFICATION_TYPE_IN_APP = "IN_APP";

        public const string NOTIFICATIONS_SORT_ORDER = "DESC";

        public const string DEFAULT_AVATAR_NAME = "img-avatar-default-small.png";

        public const string IN_APP_NOTIFICATIONS_SCREEN_NAME = "Notifications";

        public const int MAX_MESSAGE_LENGTH = 140;

        public const string REQUESTER_GAMER_HANDLE_PLACEHOLDER = "{{ReqGamerHandle}}";
        /// <summary>
        /// Fixed label that NotificationAnalyticsGAHelper sends for welcome notifications in place
        /// of FriendlyId.
        /// </summary>
        public const string WELCOME_NOTIFICATION_EL = "Welcome_Notification";

        public const char DELIMETER = '/';

        public static readonly int ONEMINUTE_SEC = 60;
        public static readonly int TWOMINUTE_SEC = 120;
        /// <summary>
        /// Worked values: ONEHOUR_SEC is 3600, TWOHOUR_SEC is 7200 and ONEDAY_SEC is 86400.
        /// </summary>
        public static readonly int ONEHOUR_SEC = 60 * 60;
        public static readonly int TWOHOUR_SEC = 60 * 60 * 2;
        public static readonly int ONEDAY_SEC = 60 * 60 * 24;
        public static readonly int ONE_DAY = 1;
        public static readonly int TWO_DAYS = 2;
        public static readonly int ONEWEEK_DAYS = 7;
        public static readonly int TWOWEEKS_DAYS = 14;
        /// <summary>
        /// A month counts as 30.4 days, so TWOMONTH_DAYS is 60.8. These two are doubles, unlike the
        /// integer day counts around them.
        /// </summary>
        public static readonly double ONEMONTH_DAYS = 30.4;
        public static readonly double TWOMONTH_DAYS = 30.4 * 2;
        public static readonly int ONEYEAR_DAYS = 365;
        public static readonly int TWOYEAR_DAYS = 730;

        public static readonly string ROUTED_EVENT_ROUTING_STRATEGY = "Tunnel";
        public static readonly string PRIME_BAR_CONTROL_VIEWMODEL = "PrimeBarControlViewModel";

        public static readonly int BATCH_SIZE = 100;

        public static readonly int STATUS_CODE_OK = 200;

        public static readonly double OPACITY_0_7 = 0.7d;
        public static readonly double OPACITY_1_0 = 1.0d;

        public static readonly string OMEN_TOAST_NOTIFICATION = "TOAST_NOTIFICATION";

        public static readonly string POLL_FREQUENCY_SEC = "POLL_FREQUENCY_SEC";

        public static readonly string MICROSOFT_CUSTOM_EVENT_ENABLED = "MICROSOFT_CUSTOM_EVENT_ENABLED";

        public static readonly string BLOCK_IN_FULLSCREEN_MODE = "BLOCK_IN_FULLSCREEN_MODE";

        /// <summary>
        /// 86400.0 seconds; this value and the two durations below are doubles.
        /// </summary>
        public static readonly double POLL_FREQUENCY_DEFAULT_SEC = 60.0d * 60 * 24; // A day

        public static readonly double POLL_FREQUENCY_FOCUS_ASSIST_SEC = 60.0d; // A minute

        /// <summary>
        /// 172800.0 seconds, the same span as the integer DEFAULT_RESHOW_DURATION_SEC.
        /// </summary>
        public static readonly double SILENT_DURATION_SEC = 60.0d * 60 * 24 * 2; // 2 days

        public static readonly int ZERO = 0;

        /// <summary>
        /// 23 and 59 are the largest hour value and the largest minute-or-second value.
        /// </summary>
        public static readonly int MAX_HOURS = 23;

        public static readonly int MAX_MIN_SEC = 59;

        public static readonly int DELAY_SEC = 2;

        public static readonly string NOTIFICATION_MUTEX_GUID = "30216614-8dfc-4ebd-b76c-48341d243c2e";

        public static readonly string NOTIFICATION_REPOSITORY_MUTEX_GUID = "1191d11b-9390-40e2-8beb-d263bb856a4f";

        public static readonly int KEEP_EXPIRED_NOTIFICATION_DAYS = 14;

        /// <summary>
        /// 172800 seconds here and 604800 seconds on the next line.
        /// </summary>
        public static readonly int DEFAULT_RESHOW_DURATION_SEC = 60 * 60 * 24 * 2; // 2 days
        public static readonly int DEFAULT_SEVEN_DAY_RESHOW_DURATION_SEC = 60 * 60 * 24 * 7; // 7 days


        /// <summary>
        /// TOAST and TOAST_AND_IN_APP equal the literals that RemoveToastFromActionCenter compares
        /// against, so a change here must be matched there.
        /// </summary>
        public static readonly string TOAST = "TOAST";
        public static readonly string TOAST_AND_IN_APP = "TOAST_AND_IN_APP";
        public static readonly string IN_APP = "IN_APP";
        public const string STAGING_DEFULT_LOGO = "https://staging-cms.example/notification/App_Logo.png";
        public const string PROD_DEFULT_LOGO = "https://cms.example/notification/App_Logo.png";
        /// <summary>
        /// Action strings that NotificationAnalyticsNSHelper sends. "reshow" gets the next show
        /// count appended, for example "reshow2", and the reshowBlock values replace the block
        /// values when reshowBlocked is true.
        /// </summary>
        public const string ACTION_NS_RECEIVED = "received";
        public const string ACTION_NS_SHOWN = "shown";
        public const string ACTION_NS_RESHOW = "reshow";
        public const string ACTION_NS_BLOCKOMEN = "blockOmen";
        public const string ACTION_NS_BLOCKALL = "blockAll";
        public const string ACTION_NS_RESHOWBLOCKOMEN = "reshowBlockOmen";
        public const string ACTION_NS_RESHOWBLOCKALL = "reshowBlockAll";
        public const string ACTION_NS_DISMISSED = "dismissed";
        public const string ACTION_NS_CLICKED = "clicked";

        public static readonly int HIGHEST_PRIORITY_NOTIFICATION = -1;
        public const string HTTPS = "https://";
        public const string OMEN_GAMING_HUB = "OMEN Gaming Hub";
        public const int TEN_CONSTANT = 10;
        public const int NINETY_NINE_CONSTANT = 99;
        public const string NINETY_NINE_PLUS_CONSTANT = "99+";
        public const int THREE_DAYS = 3;
        /// <summary>
        /// Replacing NOTIFICATION_COUNT_PLACEHOLDER with 5 gives "5 images have been added to the
        /// OMEN Gallery. Go see what's new!". The token here must match that placeholder constant
        /// exactly.
        /// </summary>
        public const string WALLPAPER_COUNT_MESSAGE_CONSTANT = "{{notificationCount}} images have been added to the OMEN Gallery. Go see what's new!";
        public const string NOTIFICATION_COUNT_PLACEHOLDER = "{{notificationCount}}";
        public const string INFO = "INFO";
        public const string LOGO = "Logo";

    }
}
