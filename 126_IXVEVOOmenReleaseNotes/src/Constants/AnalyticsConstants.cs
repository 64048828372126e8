namespace IXVEVO.Omen.ReleaseNotes.Constants
{
    /// <summary>
    /// Constants used for telemetry/recording user interactions
    /// </summary>
    public static class AnalyticsConstants
    {
        /// <summary>
        /// screen view path for Release Notes Omen
        /// </summary>
        public const string OMEN_SCREENVIEW = "/ReleaseNotesOmen";

        /// <summary>
        /// screen view path for Release Notes Light Studio 
        /// </summary>
        public const string LIGHT_STUDIO_SCREENVIEW = "/ReleaseNotesLightStudio";

        /// <summary>
        /// the track user interaction action for do not show checkbox
        /// </summary>
        public const string DO_NOT_SHOW = "DoNotShow";
        /// <summary>
        /// the track user interaction action for view on web button
        /// </summary>
        public const string VIEW_ON_WEB = "ViewOnWeb";
        /// <summary>
        /// the track user interaction action for close button
        /// </summary>
        public const string CLOSE = "Close";
        /// <summary>
        /// the track user interaction action for no "Not Available"
        /// </summary>
        public const string NA = "NA";
        /// <summary>
        /// the track user interaction action for on
        /// </summary>
        public const string ON = "ON";

        /// <summary>
        /// the track user interaction action for off
        /// </summary>
        public const string OFF = "OFF";
    }
}
