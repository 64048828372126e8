// Stands in for DesktopNotifications.DesktopNotificationManagerCompat (Microsoft's desktop toast
// sample). Registration of the AUMID, the COM server and the activator is handed on to
// Microsoft.Toolkit.Uwp.Notifications, which carries the same helper.
using Toolkit = Microsoft.Toolkit.Uwp.Notifications;

namespace DesktopNotifications
{
    public static class DesktopNotificationManagerCompat
    {
        /// <summary>Registers the AUMID and the activator's COM server (LocalServer32) for toast activation.</summary>
        public static void RegisterAumidAndComServer<T>(string aumid) where T : NotificationActivator
        {
            Toolkit.DesktopNotificationManagerCompat.RegisterAumidAndComServer<T>(aumid);
        }

        /// <summary>Registers the activator's class object so that toast clicks reach OnActivated.</summary>
        public static void RegisterActivator<T>() where T : NotificationActivator, new()
        {
            Toolkit.DesktopNotificationManagerCompat.RegisterActivator<T>();
        }
    }
}
