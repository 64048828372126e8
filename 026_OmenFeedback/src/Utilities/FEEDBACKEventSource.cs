using System.Diagnostics.Tracing;

namespace OmenFeedback.Utilities
{
    /// <summary>
    /// Event source of the feedback module; FEEDBACKLogListener writes its events to the log file.
    /// </summary>
    [EventSource(Name = "OmenFeedback")]
    public sealed class FEEDBACKEventSource : EventSource
    {
        public static readonly FEEDBACKEventSource Log = new FEEDBACKEventSource();

        private FEEDBACKEventSource()
        {
        }

        [Event(1, Level = EventLevel.Informational, Message = "{0}")]
        public void Info(string message)
        {
            WriteEvent(1, message);
        }

        [Event(2, Level = EventLevel.Error, Message = "{0}")]
        public void Error(string message)
        {
            WriteEvent(2, message);
        }
    }
}
