namespace IXVEVO.Omen.Features.Services.Games.Background
{
    /// <summary>
    /// Information about a config file that was optimized.
    /// </summary>
    public class OptimizeConfigFileInfo
    {
        /// <summary>
        /// Pairs the config file as read before optimizing with the text written after, so both
        /// sides remain available.
        /// </summary>
        public OptimizeConfigFileInfo(AppConfigFileReadResult appConfigFileReadResult, string newContents)
        {
            this.AppConfigFileReadResult = appConfigFileReadResult;
            this.NewContents = newContents;
        }

        /// <summary>
        /// The app's config file that was input to the optimizer - contents, location, etc.
        /// </summary>
        public AppConfigFileReadResult AppConfigFileReadResult { get; }

        /// <summary>
        /// Contents of the config file after being optimized.
        /// </summary>
        public string NewContents { get; }
    }
}
