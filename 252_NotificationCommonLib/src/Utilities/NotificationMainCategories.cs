namespace NotificationCommonLib.Utilities
{
    /// <summary>
    /// This class containes the enums to identify the broadcast and user based notification.
    /// </summary>
    public enum NotificationMainCategories
    {
        /// <summary>
        /// User is 1 by position. Keep this order when adding values.
        /// </summary>
        Broadcast = 0,
        User,
    }
}
