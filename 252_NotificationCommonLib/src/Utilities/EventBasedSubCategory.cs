namespace NotificationCommonLib.Utilities
{
    /// <summary>
    /// This class containes the enums for event based sub categories.
    /// </summary>
    public enum EventBasedSubCategory
    {
        /// <summary>
        /// WINDOW_USER_LOGIN is 7 by position. Add new events at the end rather than inserting
        /// them.
        /// </summary>
        GAME_CLOSED = 0,
        NO_OF_GAMES_INSTALLED,
        CPU_THRESHOLD,
        GPU_THRESHOLD,
        TEMPRETURE_THRESHOLD,
        RUNNING_DISCORD,
        RUNNING_TWITCH,
        WINDOW_USER_LOGIN
    }
}
