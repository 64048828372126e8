/*
 * Holds one tracked process's identity and a stopwatch. ProcessMonitor starts, stops and reads
 * that stopwatch, and GetEventArgs turns it into a snapshot for listeners.
 */
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.GameTime;
using System;
using System.Diagnostics;


namespace IXVEVO.Omen.GamesCommonLib.GameTracking
{
    public class ProcessMonitorEventProcessor
    {
        private readonly Stopwatch _stopWatch;

        public string TrackingID { get; set; }
        public string PackagePath { get; set; }

        public bool StartEventPublish { get; set; }

        public DateTime StartTime { get; set; }

        public App AppBeingTrack { get; set; }

        public string ProcessName { get; set; }
        public string FullpathFile { get; set; }

        public TimeSpan CurrentDuration
        {
            get { return _stopWatch.Elapsed; }
        }

        public ProcessMonitorEventProcessor()
        {
            _stopWatch = new Stopwatch();
        }

        public void StopTimer()
        {
            if (_stopWatch.IsRunning)
            {
                _stopWatch.Stop();
            }
        }

        /// <summary>
        /// Only a stopped watch is restarted, which resets elapsed time to zero and stamps
        /// StartTime; calling it while running changes nothing.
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

        /// <summary>
        /// Continues from the paused elapsed time and keeps StartTime, whereas RestartTimer would
        /// start over from zero.
        /// </summary>
        public void Resume()
        {
            if (!_stopWatch.IsRunning)
            {
                _stopWatch.Start();
            }
        }

        /// <summary>
        /// ProcessName falls back to TrackingID when unset, and TrackingId is never null. Duration
        /// is read live, so a running timer reports the time up to this call.
        /// </summary>
        public ProcessMonitorEventArgs GetEventArgs()
        {
            return new ProcessMonitorEventArgs() { ProcessName = ProcessName??TrackingID,
                PackagePath = PackagePath, FullpathFile = FullpathFile,
                Duration = _stopWatch.Elapsed, StartTime = StartTime, AppBeingTrack = AppBeingTrack,
                TrackingId = TrackingID??string.Empty };
        }
    }
}
