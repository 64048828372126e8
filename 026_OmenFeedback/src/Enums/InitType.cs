namespace OmenFeedback.Enums
{
    /// <summary>
    /// The product that opened the feedback form.
    /// </summary>
    public enum InitType
    {
        OGH,
        Oasis,
        FeedbackOnly
    }
}
