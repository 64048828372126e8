/*
 * Maps a notification category to a handler: "WELCOME" yields a WelcomeNotification, and any other
 * value, null included, falls through to OmenCommonNotification.
 */
namespace IXVEVO.Omen.Background.NotificationBg
{
    public class ConcreteExtendedNotificationsFactory : ExtendedNotificationsFactory
    {
        public override IExtendedNotifications GetExtendedNotificationObject(string notificationCategory)
        {
            switch (notificationCategory)
            {
                case "WELCOME":
                    return new WelcomeNotification();
            }

            return new OmenCommonNotification();
        }
    }
}
