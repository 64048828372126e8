namespace IXVEVO.Omen.Core.UI.Browser.Delegates
{
    /// <summary>
    /// Log Severity
    /// </summary>
    public enum LogSeverity
    {
        /// <summary>
        /// Default logging (currently INFO logging)
        /// </summary>
        Default = 0,

        /// <summary>
        /// Verbose logging.
        /// </summary>
        Verbose = 1,

        /// <summary>
        /// INFO logging.
        /// </summary>
        Info = 2,

        /// <summary>
        /// WARNING logging.
        /// </summary>
        Warning = 3,

        /// <summary>
        /// ERROR logging.
        /// </summary>
        Error = 4,

        /// <summary>
        /// FATAL logging.
        /// </summary>
        Fatal = 5,

        /// <summary>
        /// Disable logging to file for all messages, and to stderr for messages with severity less than FATAL.
        /// </summary>
        Disable = 99,
    }
}
