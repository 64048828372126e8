using System.Diagnostics.Tracing;

namespace Ixvevo.Bridge.Logging
{
    /// <summary>
    /// Event source for system information SDK calls (SMBIOS, WMI, home info, services). Listeners (ETW, EventPipe or an in-process EventListener) receive
    /// every message at the level it was written with.
    /// </summary>
    [EventSource(Name = "Ixvevo-Bridge-SystemInformation")]
    public sealed class SystemInformationEventSource : EventSource, IHsaEventSource
    {
        public static readonly SystemInformationEventSource Log = new SystemInformationEventSource();

        private SystemInformationEventSource()
        {
        }

        [Event(1, Level = EventLevel.Informational, Message = "{0}")]
        public void Info(string message)
        {
            WriteEvent(1, message ?? string.Empty);
        }

        [Event(2, Level = EventLevel.Warning, Message = "{0}")]
        public void Warning(string message)
        {
            WriteEvent(2, message ?? string.Empty);
        }

        [Event(3, Level = EventLevel.Error, Message = "{0}")]
        public void Error(string message)
        {
            WriteEvent(3, message ?? string.Empty);
        }
    }
}
