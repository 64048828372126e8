/*
 * Collects the string and number constants used to build and recognise app launch arguments. Most
 * LAUNCH_ and Launch constants are PROTOCOL_NAME, a colon, and a page or command token. The LINK
 * variants put // before the token for URI-style forms. Other tokens, the AI_COMMAND_ names and
 * the integer result codes stand alone. Changing any const means rebuilding every assembly that
 * uses it, since C# copies const values into callers; only the two static readonly fields at the
 * end are read at run time.
 */
namespace IXVEVO.Omen.Core.Common.Structs
{
    public static class LaunchOCCArgs
    {
        public const string PROTOCOL_NAME = "omencommandcenter";
        public const string PROTOCOL_NEW_NAME = "omenpromo";

        public const string SALT1 = "<SALT1_PLACEHOLDER>";
        public const string SALT2 = "<SALT2_PLACEHOLDER>";

        public const string AutoOC = "AutoOC";
        public const string PROFILE_MANAGER = "profilemanager";
        public const string PROFILE_MANAGER_LINK = "//profilemanager/";
        public const string PROFILE_NEW = "newprofile";
        public const string PROFILE_NEW_LINK = "//newprofile/";
        /// <summary>
        /// Evaluates to PROTOCOL_NAME followed by ":AutoOC". LaunchAutoOCCrashed and LaunchAutoUV
        /// are built the same way.
        /// </summary>
        public const string LaunchAutoOC = PROTOCOL_NAME + ":" + AutoOC;
        public const string AutoOCCrashed = "AutoOCCrashed";
        public const string LaunchAutoOCCrashed = PROTOCOL_NAME + ":" + AutoOCCrashed;
        /// <summary>
        /// Writes its token inline instead of through a separate constant.
        /// </summary>
        public const string LaunchOnDrax2ndDisplay = PROTOCOL_NAME + ":LaunchOnDrax2ndDisplay";
        public const string LAUNCH_PROFILE_MANAGER = PROTOCOL_NAME + ":" + PROFILE_MANAGER;
        /// <summary>
        /// Differs from LAUNCH_PROFILE_MANAGER only in its link form: PROTOCOL_NAME, then ":", then
        /// "//profilemanager/". The two strings are therefore never equal.
        /// </summary>
        public const string LAUNCH_PROFILE_MANAGER_LINK = PROTOCOL_NAME + ":" + PROFILE_MANAGER_LINK;
        public const string LAUNCH_PROFILE_NEW = PROTOCOL_NAME + ":" + PROFILE_NEW;
        public const string LAUNCH_PROFILE_NEW_LINK = PROTOCOL_NAME + ":" + PROFILE_NEW_LINK;

        public const string AutoUV = "AutoUV";
        public const string LaunchAutoUV = PROTOCOL_NAME + ":" + AutoUV;

        public const string HOME = "home";
        public const string MYGAME = "mygame";
        public const string PRIVACY = "privacy";
        public const string DEVICE = "device";

        public const string SYSTEM_CLEANER_SCAN = "systemcleanerscan";
        public const string SYSTEM_CLEANER_CLEAN = "systemcleanerclean";
        public const string GAME_BOOSTER = "gamebooster";

        public const string LAUNCH_HOME = PROTOCOL_NAME + ":" + HOME;
        public const string LAUNCH_MYGAME = PROTOCOL_NAME + ":" + MYGAME;
        public const string LAUNCH_PRIVACY = PROTOCOL_NAME + ":" + PRIVACY;
        public const string ACCOUNT_MANAGEMENT = "account";
        public const string LAUNCH_ACCOUNT_MANAGEMENT = PROTOCOL_NAME + ":" + ACCOUNT_MANAGEMENT;
        /// <summary>
        /// Uses "://" with no trailing slash, unlike the profile link forms, which end in "/".
        /// </summary>
        public const string LAUNCH_ACCOUNT_MANAGEMENT_LINK = PROTOCOL_NAME + "://" + ACCOUNT_MANAGEMENT;
        public const string FRIENDS = "friends";
        public const string LAUNCH_FRIENDS = PROTOCOL_NAME + ":" + FRIENDS;
        public const string LAUNCH_FRIENDS_LINK = PROTOCOL_NAME + "://" + FRIENDS;
        public const string TOAST_ACTIVATED = "TOAST_ACTIVATED";
        public const string LAUNCH_DEVICE = PROTOCOL_NAME + ":" + DEVICE;
        public const string joinedArgs = "joinedArgs";
        public const string LAUNCH_SYSTEM_CLEANER_SCAN = PROTOCOL_NAME + ":" + SYSTEM_CLEANER_SCAN;
        public const string LAUNCH_SYSTEM_CLEANER_CLEAN = PROTOCOL_NAME + ":" + SYSTEM_CLEANER_CLEAN;
        public const string LAUNCH_GAME_BOOSTER = PROTOCOL_NAME + ":" + GAME_BOOSTER;

        public const string IMAGEGALLERY = "imagegallery";
        public const string IMAGEPREVIEW = "imagepreview";
        public const string LAUNCH_IMAGEGALLERY = PROTOCOL_NAME + ":" + IMAGEGALLERY;
        public const string LAUNCH_IMAGEPREVIEW = PROTOCOL_NAME + ":" + IMAGEPREVIEW;
        public const string BOOL_NAVIGATE_TO_BOOSTER_PAGE = "directlyGotoBoosterPage";
        /// <summary>
        /// Exists only as a link fragment; no constant here adds the scheme to it.
        /// </summary>
        public const string SAHRED_SETTINGS_LINK = "//sharedsettings/";

        public const string PERFORMANCE_CONTROL = "performancecontrol";
        public const string LAUNCH_PERFORMANCE_CONTROL = PROTOCOL_NAME + ":" + PERFORMANCE_CONTROL;

        public const string NOTIFICATION_PANEL_LINK = "notifications/";
        /// <summary>
        /// Gives PROTOCOL_NAME followed by "://notifications/", with the final slash coming from
        /// the token itself.
        /// </summary>
        public const string LAUNCH_NOTIFICATION_PANEL = PROTOCOL_NAME + "://" + NOTIFICATION_PANEL_LINK;

        public const string OMENBROADCAST_CONTROL = "omenbroadcastcontrol";
        public const string LAUNCH_OMENBROADCAST_CONTROL = PROTOCOL_NAME + ":" + OMENBROADCAST_CONTROL;

        public const string GOOGLE_LAUNCHER = "googleonepromo";
        /// <summary>
        /// The only link built on PROTOCOL_NEW_NAME instead of PROTOCOL_NAME.
        /// </summary>
        public const string GOOGLE_HOOKE_LINK = PROTOCOL_NEW_NAME + "://" + GOOGLE_LAUNCHER;

        public const string LAUNCHED_FROM_TEST_AUTOMATION = "OmenServices-UIAutomation";

        public const string Toast_DoNothing = nameof(Toast_DoNothing);
        public const string Toast_OCC = nameof(Toast_OCC);

        public const string AI_COMMAND_BASE = "AI_COMMAND_";
        /// <summary>
        /// Each AI command is AI_COMMAND_BASE followed by a mode action, so the ECO setter is
        /// "AI_COMMAND_PERFORMANCEMODE_SETMODE_ECO" and every command starts with the same prefix.
        /// </summary>
        public const string AI_COMMAND_PERFORMANCEMODE_GETALLSUPPORTEDMODES = AI_COMMAND_BASE + "PERFORMANCEMODE_GETALLSUPPORTEDMODES";
        public const string AI_COMMAND_PERFORMANCEMODE_GETCURRENTMODE = AI_COMMAND_BASE + "PERFORMANCEMODE_GETCURRENTMODE";
        public const string AI_COMMAND_PERFORMANCEMODE_SETMODE_ECO = AI_COMMAND_BASE + "PERFORMANCEMODE_SETMODE_ECO";
        public const string AI_COMMAND_PERFORMANCEMODE_SETMODE_QUIET = AI_COMMAND_BASE + "PERFORMANCEMODE_SETMODE_QUIET";
        public const string AI_COMMAND_PERFORMANCEMODE_SETMODE_COOL = AI_COMMAND_BASE + "PERFORMANCEMODE_SETMODE_COOL";
        public const string AI_COMMAND_PERFORMANCEMODE_SETMODE_DEFAULT = AI_COMMAND_BASE + "PERFORMANCEMODE_SETMODE_DEFAULT";
        public const string AI_COMMAND_PERFORMANCEMODE_SETMODE_BALANCE = AI_COMMAND_BASE + "PERFORMANCEMODE_SETMODE_BALANCE";
        public const string AI_COMMAND_PERFORMANCEMODE_SETMODE_PERFORMANCE = AI_COMMAND_BASE + "PERFORMANCEMODE_SETMODE_PERFORMANCE";
        public const string AI_COMMAND_PERFORMANCEMODE_SETMODE_EXTREME = AI_COMMAND_BASE + "PERFORMANCEMODE_SETMODE_EXTREME";
        public const string AI_COMMAND_PERFORMANCEMODE_SETMODE_UNLEASH = AI_COMMAND_BASE + "PERFORMANCEMODE_SETMODE_UNLEASH";

        /// <summary>
        /// Integer result codes with the distinct values 0, -1 and -2.
        /// </summary>
        public const int COMMANDSUCCESS = 0;
        public const int COMMANDFAILED = -1;
        public const int COMMANDOGHNOTRUNNING = -2;
        /// <summary>
        /// Static readonly rather than const, each holding its own field name through nameof.
        /// </summary>
        public static readonly string StartupLaunchDateTimeUtc = nameof(StartupLaunchDateTimeUtc);
        public static readonly string StartupStopwatch = nameof(StartupStopwatch);
    }
}
