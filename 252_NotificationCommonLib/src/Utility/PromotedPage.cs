namespace NotificationCommonLib.Utility
{
    /// <summary>
    /// This enum containes the pages a notification can promote.
    /// </summary>
    public enum PromotedPage
    {
        /// <summary>
        /// RELEASE_NOTES is 6 by position. Add new pages at the end.
        /// </summary>
        HOME = 0,
        MY_GAMES,
        GALLERY,
        FRIENDS,
        REWARDS,
        SYSTEM_OPTIMIZER,
        RELEASE_NOTES,
    }
}
