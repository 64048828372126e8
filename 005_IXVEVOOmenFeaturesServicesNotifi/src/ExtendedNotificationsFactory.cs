/*
 * A category string selects which IExtendedNotifications eligibility handler to create.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Background
{
    public abstract class ExtendedNotificationsFactory
    {
        public abstract IExtendedNotifications GetExtendedNotificationObject(string notificationCategory);
    }
}
