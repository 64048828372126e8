namespace NotificationCommonLib.Utilities
{
    /// <summary>
    /// This class containes the enums for omen notification categories and sub categories.
    /// </summary>
    public enum NotificationCategory
    {
        /// <summary>
        /// Only the first value is explicit, so EVENT_BASED is 8, and inserting a member renumbers
        /// every one after it.
        /// </summary>
        ALERTS_AND_EVENTS = 0,
        APP_UPDATES,
        FEATURE_UPDATES,
        FRIEND_SOCIAL,
        DIRECT_CALLING,
        REWARDS,
        GALLERY,
        WELCOME,
        EVENT_BASED
    }
}
