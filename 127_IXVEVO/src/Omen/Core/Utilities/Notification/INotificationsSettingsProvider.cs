namespace IXVEVO.Omen.Core.Utilities.Notification
{
    /// <summary>
    /// Looks up whether the user has enabled a given notification type, named by a string.
    /// </summary>
    public interface INotificationsSettingsProvider
    {
        /// <summary>
        ///  Gets a value indicating whether user's selection for notification type is enabled
        /// </summary>
        /// <param name="notificationType"> notificationType containing type of notification</param>
        /// <returns>  bool indicating enable flag</returns>
        bool IsNotificationTypeEnabled(string notificationType);
    }
}
