using IXVEVO.Omen.Core.Common.Enums;

namespace IXVEVO.Omen.Core.Common.JSON
{
    /// <summary>
    /// A notification as the notification service sends it. Time stamps are Unix times.
    /// </summary>
    public class OmenNotification
    {
        public string Id { get; set; }

        public string FriendlyId { get; set; }

        public string ToastTag { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public string Type { get; set; }

        public NotificationType NotificationType { get; set; }

        public string NotificationSubType { get; set; }

        public string Category { get; set; }

        public string SubCategory { get; set; }

        public bool IsWarning { get; set; }

        public long ActiveFromTimestamp { get; set; }

        public long ExpiryTimeStamp { get; set; }

        public string ScheduleAt { get; set; }

        public int ShowAfterDays { get; set; }

        public int RepeatCount { get; set; }

        public int Priority { get; set; }

        public bool ForceReshow { get; set; }

        public bool DontAskAgain { get; set; }

        public long ReShowTimeDuration { get; set; }

        public string NotificationAction { get; set; }

        public string PromotedPage { get; set; }

        public string PromotedPageSecondLevel { get; set; }

        public string DownloadUrl { get; set; }

        public string DownloadText { get; set; }

        public string AppLogoImageUrl { get; set; }

        public string HeroImageUrl { get; set; }

        public OmenToastButton[] ToastButtons { get; set; }
    }
}
