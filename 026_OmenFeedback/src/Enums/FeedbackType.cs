namespace OmenFeedback.Enums
{
    /// <summary>
    /// Feedback types in the order the form lists them; the names are the "feedbacktype"
    /// navigation values.
    /// </summary>
    public enum FeedbackType
    {
        selectItem,
        issue,
        feedback,
        gamerhandle,
        report
    }
}
