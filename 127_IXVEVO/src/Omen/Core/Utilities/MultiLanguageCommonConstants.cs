namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// Separators used when text parts are joined into one label.
    /// </summary>
    public static class MultiLanguageCommonConstants
    {
        /// <summary>
        /// Joins a category and an id in analytics labels, e.g. "GALLERY - Welcome".
        /// </summary>
        public const string HYPHEN_SEPARATOR = " - ";
    }
}
