/*
 * Maps a notification category to its handler object. The exact, case-sensitive string "WELCOME"
 * yields a WelcomeNotification. Every other value, null included, yields an
 * OmenCommonNotification.
 */
using IXVEVO.Omen.Features.Services.Notifications.Background;

namespace IXVEVO.Omen.Features.Services.Notifications.Background
{
    public class ConcreteExtendedNotificationsFactory : ExtendedNotificationsFactory
    {
        public override IExtendedNotifications GetExtendedNotificationObject(string notificationCategory)
        {
            switch (notificationCategory)
            {
                case "WELCOME":
                    return new WelcomeNotification();

                default:
                    return new OmenCommonNotification();
            }
        }
    }
}
