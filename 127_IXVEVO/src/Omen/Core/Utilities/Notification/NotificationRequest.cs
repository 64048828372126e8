using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Utilities.Notification
{
    /// <summary>
    /// Body of a request that names notifications by id (download or delete).
    /// </summary>
    public class NotificationRequest
    {
        public List<string> NotificationIds { get; set; }
    }
}
