namespace IXVEVO.Omen.WeGame.Enums
{
    /// <summary>
    /// The different ways the WeGame Url can be opened.
    /// </summary>
    public enum UrlLaunchType
    {
        /// <summary>
        /// Returned when no configured key is found in the URL; such links stay in the embedded
        /// view unchanged.
        /// </summary>
        Unknown,
        DefaultBrowser,
        EmbeddedBrowser
    }
}
