namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// This class holds string constants related to the Shared Settings panel and tabs
    /// </summary>
    public class SharedSettingsConstants
    {
        /// <summary>
        /// The label in the Shared Settings panel for the app notifications tab
        /// </summary>
        public static string NotificationSettings
        {
            get => SharedSettings.Properties.Resources.Notifications_icon;
        }

        public static string MyGamesLabel
        {
            get => SharedSettings.Properties.Resources.Title_My_Games;
        }
        /// <summary>
        /// The label in the Shared Settings panel for the app privacy tab
        /// </summary>
        public static string AppPrivacySettingsLabel
        {
            get => SharedSettings.Properties.Resources.Title_App_Privacy;
        }
        
        /// <summary>
        /// The label in the Shared Settings panel for the app version tab
        /// </summary>
        public static string AppVersionLabel
        {
            get => SharedSettings.Properties.Resources.Title_App_Version;
        }

        /// <summary>
        /// The label in the Shared Settings panel for the Gaming Platform Linking tab
        /// </summary>
        public static string PlatformLinkingLabel
        {
            get => SharedSettings.Properties.Resources.Title_Platform_Linking;
        }
    }
}
