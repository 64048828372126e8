namespace IXVEVO.Omen.RewardsModule
{
    using System.Windows.Media;

    /// <summary>
    /// Various consts.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The black brush, for general use.
        /// </summary>
        public static readonly Brush BlackBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF000000"));

        /// <summary>
        /// The transparent brush for general use.
        /// </summary>
        public static readonly Brush TransparentBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000FF"));

        /// <summary>
        /// Brush key of the background color for in game challenges.
        /// </summary>
        internal const string IN_GAME_CHALLENGE_TYPE_BACKGROUND_COLOR_BRUSH_KEY = "Redemption_ChallengeType_InGame_BG";

        /// <summary>
        /// Image source for the In Game icon.
        /// </summary>
        internal const string IN_GAME_CHALLENGE_TYPE_IMAGE_SOURCE_KEY = "Rewards_InGameV3Icon";

        /// <summary>
        /// In progress string.
        /// </summary>
        internal const string IN_PROGRESS = "In Progress";

        /// <summary>
        /// Brush key of the in progress rewards background.
        /// </summary>
        internal const string IN_PROGRESS_BACKGROUND_BRUSH_KEY = "V3InProgressRewardsControl_ScrollViewer_BG";

        /// <summary>
        /// Brush key of the background color for instant win challenges.
        /// </summary>
        internal const string INSTANCE_WIN_CHALLENGE_TYPE_BACKGROUND_COLOR_BRUSH_KEY = "Redemption_ChallengeType_InstantWin_BG";

        /// <summary>
        /// Image source for the Instant Win icon.
        /// </summary>
        internal const string INSTANT_WIN_CHALLENGE_TYPE_IMAGE_SOURCE_KEY = "Rewards_InstantWinV3Icon";

        /// <summary>
        /// Instant Win image source path.
        /// </summary>
        internal const string INSTANT_WIN_IMAGE_SOURCE = "/IXVEVO.Omen.RewardsModule;component/Resources/Images/icon_instant-winv3.png";

        /// <summary>
        /// Invalid string.
        /// </summary>
        internal const string INVALID = "Invalid";

        /// <summary>
        /// LOST string.
        /// </summary>
        internal const string LOST = "Lost";

        /// <summary>
        /// New string.
        /// </summary>
        internal const string NEW = "New";

        /// <summary>
        /// Brush key of the background color for sweepstake challenges.
        /// </summary>
        internal const string SWEEPSTAKES_CHALLENGE_TYPE_BACKGROUND_COLOR_BRUSH_KEY = "Redemption_ChallengeType_Sweepstake_BG";

        /// <summary>
        /// Image source for the Sweepstakes icon.
        /// </summary>
        internal const string SWEEPSTAKES_CHALLENGE_TYPE_IMAGE_SOURCE_KEY = "Rewards_Sweepstakesv3Icon";

        /// <summary>
        /// WON string.
        /// </summary>
        internal const string WON = "Won";

        /// <summary>
        /// The tutorial name for #1.
        /// </summary>
        internal const string TUTORIAL_REWARDS_AVAILABLE_REWARDS_TIP_NAME = "TutorialRewardsAvailableRewards";

        /// <summary>
        /// The tutorial name for #3.
        /// </summary>
        internal const string TUTORIAL_REWARDS_CHALLENGES_TIP_NAME = "TutorialsRewardsChallenges";

        /// <summary>
        /// The tutorial name for #2.
        /// </summary>
        internal const string TUTORIAL_REWARDS_TRACK_PROGRESS_TIP_NAME = "TutorialsRewardsTrackProgress";

        /// <summary>
        /// The tutorial name for #4.
        /// </summary>
        internal const string TUTORIAL_REWARDS_MY_REWARDS_TIP_NAME = "TutorialsRewardsMyRewards";
    }
}
