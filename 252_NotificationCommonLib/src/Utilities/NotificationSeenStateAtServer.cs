namespace NotificationCommonLib.Utilities
{
    /// <summary>
    /// This class containes the enums for notification seen state at server.
    /// </summary>
    public enum NotificationSeenStateAtServer
    {
        /// <summary>
        /// READ is 1 here, while the local Read is 2.
        /// </summary>
        SHOWN = 0,
        READ
    }
}
