namespace NotificationCommonLib.Enums
{
    /// <summary>
    /// This class containes the enums  for all alert types.
    /// </summary>
    public enum NotificationAlertType
    {
        /// <summary>
        /// Notification will show as floating in OmenGameHub / Tray / Omen Command Center.
        /// Page shows notification will bring to focus.
        /// </summary>
        floating = 0,

        /// <summary>
        /// Notification will show as Windows Native Toast (Action Center)
        /// OGH will be launched to focus the page shows notification.
        /// </summary>
        toast = 1,
    }
}
