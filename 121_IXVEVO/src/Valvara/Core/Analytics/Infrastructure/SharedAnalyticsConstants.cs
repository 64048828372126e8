/*
 * Shared values for analytics: labels, separators and boolean strings used as dimension values,
 * the program size that Analytics reports, and log defaults.
 */
using System.Windows;

namespace IXVEVO.Omen.Core.Analytics.Infrastructure
{
    /// <summary>
    /// Only string constants should be added here
    /// other common values depending on code should be added elsewhere
    /// </summary>
    public static class SharedAnalyticsConstants
    {
        internal const string HP_VALVARA = "HPOMEN";
        /// <summary>
        /// These equal the private defaults in Analytics.
        /// </summary>
        public const int MAX_ROLL_SIZE_KB = 10000;
        public const int MAX_ARCHIVED_FILES = 14;

        /// <summary>
        /// Analytics passes these as the program height and width, 912 by 1280.
        /// </summary>
        public static int ProgramHeight => 912;

        public static int ProgramWidth => 1280;

        public static string OGHUpdate => "OGHUpdate";

        public static string Account => "Account";

        /// <summary>
        /// Start sets the TPM and web service version dimensions to this NA label.
        /// </summary>
        public static string StepLabel => "NA";
        public static string SuccessLabel => "success";
        public static string ErrorLabel => "error";

        public static string CloudCatalog => "CloudCatalog";

        public static string Comma => ", ";
        public static string CommaNoSpace => ",";
        public static string DoubleComma => ",,";
        public static string Caret => " ^ ";
        public static string ForwardSlash => "/";

        /// <summary>
        /// bool.TrueString and bool.FalseString, which are True and False.
        /// </summary>
        public static string True => bool.TrueString;
        public static string False => bool.FalseString;

        /// <summary>
        /// The ModuleName index, 19.
        /// </summary>
        public static int CustomDimensionNamesModuleName => (int)SharedAnalyticsEnums.CustomDimensionNames.ModuleName;
    }
}
