namespace NotificationCommonLib.Utilities
{
    /// <summary>
    /// This class containes the enums for notification local seen state.
    /// </summary>
    public enum NotificationSeenState
    {
        /// <summary>
        /// Read is 2, the default isRead passed to INotificationRepository.Update.
        /// </summary>
        Unseen = 0,
        Shown,
        Read
    }
}
