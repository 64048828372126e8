namespace IXVEVO.Omen.ReleaseNotes.Constants
{
    /// <summary>
    /// ReleaseNotes constants
    /// </summary>
    public static class ReleaseNotesConstants
    {
        /// <summary>
        /// The last version seen in ReleaseNotes
        /// </summary>
        public const string LAST_VERSION_SEEN = "LastSeenVersionFor";

        /// <summary>
        /// Configuration param to control siplay of whats new.
        /// </summary>
        public const string OPT_OUT_SHOW_MODAL = "OptOutShowModal";

        /// <summary>
        /// Default setting for OPT_OUT_SHOW_MODAL
        /// </summary>
        public const int DIALOG_OPT_IN_VALUE = 0;

        /// <summary>
        /// The registry key holding the release notes settings
        /// </summary>
        public static readonly string OMEN_RELEASE_NOTES_KEY = "HKEY_CURRENT_USER\\Software\\OmenReleaseNotes";

        /// <summary>
        /// The query string parameter for the product name
        /// </summary>
        public static string PRODUCT_QUERY_PARAM => "product";

        /// <summary>
        /// The query string parameter for language name
        /// </summary>
        public static string LANGUAGE_QUERY_PARAM => "lng";

        /// <summary>
        /// The query string parameter for controlling caching.
        /// </summary>
        public static string NO_CACHE_QUERY_PARAM => "no_cache";

        /// <summary>
        /// Staging documents URL
        /// </summary>
        public const string DOCUMENTS_STAGING_URL = @"https://stg-docs.example/documents/";

        /// <summary>
        /// Production documents URL
        /// </summary>
        public const string DOCUMENTS_PRODUCTION_URL = @"https://docs.example/documents/";

        /// <summary>
        /// path to release notes html files
        /// </summary>
        internal const string RELEASE_NOTES_PATH = "releaseNotes";

        /// <summary>
        /// path to whats new html files
        /// </summary>
        public const string WHATS_NEW = "whatsNew";

        /// <summary>
        /// path to theme
        /// </summary>
        public const string THEME_URI = "/IXVEVO.Omen.ReleaseNotes;component/Themes/{0}.xaml";

        /// <summary>
        /// Light theme value
        /// </summary>
        public const string LIGHT_THEME = "Light";

        /// <summary>
        /// Dark theme value
        /// </summary>
        public const string DARK_THEME = "Dark";

        /// <summary>
        /// The base show whats new dialog checked URI for the image.
        /// text to add "_<culture>[_dark].png"
        /// </summary>
        public const string CHECKBOX_CHECKED_URI_BASE = @"pack://application:,,,/IXVEVO.Omen.ReleaseNotes;component/Assets/CheckBox_Check";

        /// <summary>
        /// The base show whats new dialog unchecked URI for the image.
        /// text to add "_<culture>[_dark].png"
        /// </summary>
        public const string CHECKBOX_UNCHECKED_URI_BASE = @"pack://application:,,,/IXVEVO.Omen.ReleaseNotes;component/Assets/CheckBox_UnCheck";

        /// <summary>
        /// Extension for PNG files.
        /// </summary>
        public const string PNG_EXT = ".png";

        /// <summary>
        /// The GAMING_HUB_AUTO_ID
        /// </summary>
        public const string GAMING_HUB_AUTO_ID = "GamingHubButton";

        /// <summary>
        /// The LIGHT_STUDIO_AUTO_ID
        /// </summary>
        public const string LIGHT_STUDIO_AUTO_ID = "LightStudioButton";

        /// <summary>
        /// The OGH
        /// </summary>
        public const string OGH = "OGH";

        /// <summary>
        /// The TEST
        /// </summary>
        public const string TEST = "test";

        /// <summary>
        /// The light value
        /// </summary>
        public const string LIGHT = "light";
    }
}
