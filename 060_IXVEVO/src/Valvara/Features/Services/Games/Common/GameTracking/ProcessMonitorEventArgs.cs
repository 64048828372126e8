/*
 * Carries the snapshot of one tracked process built by ProcessMonitorEventProcessor.GetEventArgs;
 * PackageId and PackagePath stay empty strings unless assigned.
 */
using System;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking{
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
        public int ProcessId { get; set; }
    }
}
