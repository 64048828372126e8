namespace IXVEVO.Omen.Core.Common.JSON
{
    /// <summary>
    /// One button of a toast notification as the notification service sends it.
    /// </summary>
    public class OmenToastButton
    {
        public string ToastButtonText { get; set; }

        public string ToastButtonAction { get; set; }

        public string ToastButtonIconUrl { get; set; }

        public int ToastButtonOrder { get; set; }
    }
}
