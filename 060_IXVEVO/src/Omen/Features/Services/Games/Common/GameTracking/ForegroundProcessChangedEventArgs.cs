using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    /// <summary>
    /// Carries the tracking state of the process that came to the foreground.
    /// </summary>
    public class ForegroundProcessChangedEventArgs : EventArgs
    {
        public ProcessMonitorEventArgs New { get; set; }

        public ProcessMonitorEventArgs Last { get; set; }
    }
}
