/*
 * Holds the tracking state for one process and a stopwatch measuring its play time, and turns them
 * into ProcessMonitorEventArgs on demand. RestartTimer begins a new measurement and stamps
 * StartTime. PauseTimer and Resume keep adding to the same elapsed time, and StopTimer halts it.
 * Each timer method checks the stopwatch state first, so a repeated call has no effect.
 */
using System;
using System.Diagnostics;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    public class ProcessMonitorEventProcessor
    {
        private readonly Stopwatch _stopWatch;

        public ProcessMonitorEventProcessor()
        {
            _stopWatch = new Stopwatch();
        }

        public string TrackingID { get; set; }
        public string PackagePath { get; set; }
        public bool StartEventPublish { get; set; }
        public DateTime StartTime { get; set; }
        public App AppBeingTrack { get; set; }
        public string ProcessName { get; set; }
        public string FullpathFile { get; set; }
        public int ProcessId { get; set; }

        public TimeSpan CurrentDuration => _stopWatch.Elapsed;

        public void StopTimer()
        {
            if (_stopWatch.IsRunning)
            {
                _stopWatch.Stop();
            }
        }

        /// <summary>
        /// Does nothing while running, so neither the elapsed time nor StartTime is reset
        /// mid-session; only a stopped timer is zeroed and started again.
        /// </summary>
        public void RestartTimer()
        {
            if (!_stopWatch.IsRunning)
            {
                StartTime = DateTime.Now;
                _stopWatch.Restart();
            }
        }

        public void PauseTimer()
        {
            if (_stopWatch.IsRunning)
            {
                _stopWatch.Stop();
            }
        }

        public void Resume()
        {
            if (!_stopWatch.IsRunning)
            {
                _stopWatch.Start();
            }
        }

        /// <summary>
        /// ProcessName falls back to TrackingID, and a null TrackingID becomes empty; Duration is
        /// the elapsed time at the moment of the call.
        /// </summary>
        public ProcessMonitorEventArgs GetEventArgs()
        {
            var processMonitorEventArgs = new ProcessMonitorEventArgs
            {
                ProcessName = ProcessName ?? TrackingID,
                PackagePath = PackagePath,
                FullpathFile = FullpathFile,
                Duration = _stopWatch.Elapsed,
                StartTime = StartTime,
                AppBeingTrack = AppBeingTrack,
                TrackingId = TrackingID ?? string.Empty,
                ProcessId = ProcessId
            };
            return processMonitorEventArgs;
        }
    }
}
