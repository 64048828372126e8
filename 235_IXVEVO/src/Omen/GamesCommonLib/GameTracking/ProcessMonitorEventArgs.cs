/*
 * Carries one process's timing snapshot to listeners. ProcessMonitorEventProcessor.GetEventArgs
 * fills it: Duration is the stopwatch time since the last restart, and StartTime is that restart's
 * local time.
 */
using IXVEVO.Omen.GamesCommonLib.GameList;
using System;

namespace IXVEVO.Omen.GamesCommonLib.GameTracking
{
    public class ProcessMonitorEventArgs : EventArgs
    {
        public App AppBeingTrack { get; set; }

        public virtual TimeSpan Duration { get; set; }

        public string FullpathFile { get; set; }

        public string PackageId { get; set; } = "";

        public string PackagePath { get; set; } = "";

        public string ProcessName { get; set; }

        public DateTime StartTime { get; set; }

        public string TrackingId { get; set; }
    }
}
