namespace NotificationCommonLib.Utility
{
    /// <summary>
    /// This enum containes the second level pages a notification can promote.
    /// </summary>
    public enum PromotedPageSecondLevel
    {
        /// <summary>
        /// Numbered by position from 0, so WELCOME is 11. Entries are not grouped by PromotedPage,
        /// so add new ones at the end.
        /// </summary>
        MY_GAMES_LAUNCHER = 0,
        MY_GAMES_GAME_TIME,
        GALLERY_HOME,
        GALLERY_UPLOAD,
        FRIENDS_FRIENDS,
        FRIENDS_REQUESTS,
        NEW_REWARDS,
        IN_PROGRESS_REWARDS,
        COMPLETED_REWARDS,
        SYSTEM_OPTIMIZER_CLEANER,
        EDIT_UPLOAD,
        WELCOME,
    }
}
