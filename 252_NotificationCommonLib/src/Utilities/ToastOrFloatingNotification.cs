namespace NotificationCommonLib.Utilities
{
    /// <summary>
    /// This class containes the enums to identify if the notification should be shown as toast or floating.
    /// </summary>
    public enum ToastOrFloatingNotification
    {
        /// <summary>
        /// Bit values, unlike NotificationAlertType's 0 and 1. Floating | Toast gives 3.
        /// </summary>
        Floating = (1 << 0),
        Toast = (1 << 1)
    }
}
