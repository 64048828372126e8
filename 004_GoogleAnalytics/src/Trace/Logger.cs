using IXVEVO.Omen.Logger.APIs;

namespace GoogleAnalytics.Trace
{
    class Logger
    {
        /// <summary>
        /// Static, so one trace is shared process-wide and the last assignment wins.
        /// </summary>
        public static ITrace Log { get; set; }
    }
}
