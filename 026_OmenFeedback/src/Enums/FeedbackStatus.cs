namespace OmenFeedback.Enums
{
    /// <summary>
    /// Steps of a send that the feedback service reports to its callback.
    /// </summary>
    public enum FeedbackStatus
    {
        CollectingLog,
        UploadingReport,
        ReportSubmitted,
        WaitingUI,
        Success,
        Error
    }
}
