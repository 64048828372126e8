using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Utilities.Notification
{
    /// <summary>
    /// Body of the notification query sent to the notification service.
    /// </summary>
    public class NotificationRequestJson
    {
        public string ProductNumber { get; set; }

        public string DeviceType { get; set; }

        public string DeviceOs { get; set; }

        public string SystemModelName { get; set; }

        public string SystemSKU { get; set; }

        public string Country { get; set; }

        public string Language { get; set; }

        public string ClientAppVersion { get; set; }

        public string NotificationType { get; set; }

        public string NotificationAction { get; set; }

        public string FirstLoginTs { get; set; }

        public string LastLoginTs { get; set; }

        public string LastQueryTs { get; set; }

        public bool QueryCustom { get; set; }

        public List<AppLaunchStats> AppLaunchStats { get; set; }

        public bool IsBackgroundAppCall { get; set; }
    }
}
