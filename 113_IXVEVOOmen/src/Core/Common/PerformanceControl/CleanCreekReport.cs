using IXVEVO.Omen.Core.Common.PowerControl.Enum;

namespace IXVEVO.Omen.Core.Common.PerformanceControl
{
    /// <summary>
    /// Fan-cleaning (reverse fan) state the background service reports each round as JSON with
    /// PerformanceControlCmd.CleanCreekReport: the state and the stop reason of the automatic and
    /// the manual cleaning, and the progress of the running one.
    /// </summary>
    public class CleanCreekReport
    {
        public CleanCreekStatus AutoCleanCreekStatus { get; set; }

        public CleanCreekStatus ManualCleanCreekStatus { get; set; }

        public CleanCreekCriterion AutoCleanCreekCriterion { get; set; }

        public CleanCreekCriterion ManualCleanCreekCriterion { get; set; }

        /// <summary>
        /// Progress of the running cleaning, 0 to 100.
        /// </summary>
        public double CleanCreekProgress { get; set; }

        public CleanCreekReport()
        {
        }

        public CleanCreekReport(CleanCreekStatus autoCleanCreekStatus, CleanCreekStatus manualCleanCreekStatus,
            CleanCreekCriterion autoCleanCreekCriterion, CleanCreekCriterion manualCleanCreekCriterion, double cleanCreekProgress)
        {
            AutoCleanCreekStatus = autoCleanCreekStatus;
            ManualCleanCreekStatus = manualCleanCreekStatus;
            AutoCleanCreekCriterion = autoCleanCreekCriterion;
            ManualCleanCreekCriterion = manualCleanCreekCriterion;
            CleanCreekProgress = cleanCreekProgress;
        }
    }
}
