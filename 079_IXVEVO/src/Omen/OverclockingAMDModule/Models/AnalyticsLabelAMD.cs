/*
 * Defines fixed label strings and a module name as constants, plus three page paths built from
 * AnalyticsViewAMD members; the class only holds these values and has no behavior of its own.
 */
using System.Dynamic;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public static class AnalyticsLabelAMD
    {
        public const string OverclockingConfirmation = "OverclockingConfirmation";
        public const string OverclockingHistory1st = "Oveclocking History 1st instance";
        public const string OverclockingHistory2nd = "Oveclocking History 2nd instance";
        public const string StartTutorial = "Start tutorial";
        public const string HoverOverABarToSeePastValue = "Hover over a bar to see past values";
        public const string MoveTheSliderBarBy1x = "Move the slidebar by 1x";
        public const string GreatJob = "Great Job";
        public const string AMDModuleName = "Overclocking_AMD";
        public const string Arrow = "Arrow";
        public const string Slider = "Slider";

        // Page View Analytics Path
        public static readonly string OverclockingDashboard =
            $"/{AnalyticsViewAMD.overclocking_dashboard}";
        /// <summary>
        /// Each path is the text of an AnalyticsViewAMD member with a slash in front. The paths are
        /// static readonly rather than const, so they are computed once, when the class is first
        /// used.
        /// </summary>
        public static readonly string OverclockingWelcome =
            $"/{AnalyticsViewAMD.overclocking_welcome}";
        public static readonly string OverclockingTutorial =
            $"/{AnalyticsViewAMD.overclocking_tutorial}";
    }
}
