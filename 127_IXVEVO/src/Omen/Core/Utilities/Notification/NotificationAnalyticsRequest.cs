namespace IXVEVO.Omen.Core.Utilities.Notification
{
    /// <summary>
    /// Body of the notification analytics call: which notification, what the user did with it.
    /// </summary>
    public class NotificationAnalyticsRequest
    {
        public string FriendlyId { get; set; }

        public string NotificationId { get; set; }

        public string Action { get; set; }

        public string ClientID { get; set; }

        public string Language { get; set; }
    }
}
