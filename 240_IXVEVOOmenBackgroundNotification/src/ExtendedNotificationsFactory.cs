/*
 * Abstract contract that turns a notification category string into an IExtendedNotifications
 * handler.
 */
namespace IXVEVO.Omen.Background.NotificationBg
{
    public abstract class ExtendedNotificationsFactory
    {
        public abstract IExtendedNotifications GetExtendedNotificationObject(string notificationCategory);
    }
}
