/*
 * Fixed button-name strings for common dialogs. Each property returns the same literal on every
 * read.
 */
namespace IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics
{
    public static class CommonDialogButtonNames
    {
        public static string Continue => "Continue";
        public static string Cancel => "Cancel";
        public static string NoThanks => "NoThanks";
        public static string Settings => "Settings";
    }
}
