/*
 * Holds shared string constants: a callback path, a message-box option key, game platform
 * identifiers, a permission key name, and the analytics screen name and category used by
 * AnalyticsService.
 */
namespace IXVEVO.Omen.SharedSettings.Utilities
{
    /// <summary>
    /// Constants class
    /// </summary>
    internal class Constants
    {
        /// <summary>
        /// Steam callback URL
        /// </summary>
        public static readonly string SteamCallBackURL = "/users/auth/gamePlatformLink/callback";
        public static readonly string MessageBoxHideCancelKeyName = "HideCancel";

        public const string PLATFORM_ID_STEAM = "STEAM";
        public const string PLATFORM_ID_EPIC = "EPIC";
        public const string PLATFORM_ID_UBISOFT_CONNECT = "UBISOFT CONNECT";
        public const string PLATFORM_ID_ORIGIN = "ORIGIN";

        /// <summary>
        /// Expression-bodied, so this is a property that returns the same literal on each read, not
        /// a const.
        /// </summary>
        public static string GAME_TIME_PERMISSION_GRANTED => "GameTimePermissionGranted";

        /// <summary>
        /// Analytics click actions for the notification screen: one general toggle and three
        /// category entries.
        /// </summary>
        public enum NotificationGAClickAction
        {
            Notification_Toggle,
            Notification_AlertsEvents,
            Notification_ApplicationUpdates,
            Notification_FeatureUpdates
        }

        public static string NotificationScreenView => "/NotificationSharedSettings";

        public static string NotificationGACategory => "SharedSettings";
    }
}
