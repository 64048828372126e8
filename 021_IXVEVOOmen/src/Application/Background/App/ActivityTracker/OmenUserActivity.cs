/*
 * Reports user activity for the command center process: a tracker watches that process, and each
 * foreground change it reports starts a two-second timer. When the timer fires, a report is sent
 * through the inherited tracker and the event is logged. OmenUserActivity is the entry point,
 * starting and stopping the process monitor through Subscribe and Unsubscribe.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.GameTracking;
using System;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Timer = System.Timers.Timer;


namespace IXVEVO.Omen.Application.Background.App.ActivityTracker
{
    internal class OmenUserActivity
    {
        private readonly ProcessTracker _processTracker;

        internal OmenUserActivity()
        {
            _processTracker = new ProcessTracker();
        }

        /// <summary>
        ///  Subscribtion to track OCC lifecycle
        /// </summary>
        internal void Subscribe(string countryCode)
        {
            // The country code is set before monitoring starts, so it is already in place when the
            // first foreground change arrives.
            _processTracker.CountryCode = countryCode;
            _processTracker.SubscribeChange();
        }

        internal void Unsubscribe()
        {
            _processTracker.UnsubscribeChange();
        }
    }

    internal class ProcessTracker : BaseTracker
    {
        private readonly ProcessMonitor _pm;

        private class CustomTImer : Timer
        {
            public string Data { get; set; }
        }

        public ProcessTracker()
        {
            _pm = new ProcessMonitor();
            _pm.ProcessForegroundStateChanged += ForegroundChanged;
            // The process is registered once here, so Subscribe and Unsubscribe only start and
            // stop the monitor.
            _pm.AddProcessToMonitior("IXVEVO.Omen.OmenCommandCenter");
        }

        public void SubscribeChange()
        {
            _pm.StartMonitoring();
        }

        public void UnsubscribeChange()
        {
            _pm.StopMonitoring();
        }

        private void ForegroundChanged(object sender, ForegroundProcessChangedEventArgs fArgs)
        {
            // A change with no new foreground process is ignored. Any other change starts a timer,
            // whichever process it names.
            if (fArgs?.New == null)
            {
                return;
            }

            try
            {
                // Each change gets its own timer, and Data carries the name that is logged when it
                // fires.
                var processTimer = new CustomTImer
                {
                    Interval = 2000,//milliseconds = 2 seconds
                    Data = "IXVEVO.Omen.OmenCommandCenter"
                };

                processTimer.Elapsed += OnTimerHasFocus;
                processTimer.Start();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error(ex.Message);
            }
        }

        private void OnTimerHasFocus(object source, System.Timers.ElapsedEventArgs e)
        {
            // The report, the log entry and the timer's disposal run on a thread pool task rather
            // than in the timer callback.
            Task.Run(() =>
            {
                SendUserActivityToAWS();
                OMENEventSource.Log.Info(((CustomTImer)source).Data + " " + Environment.MachineName);
                ((Timer)source).Dispose();
            });
        }
    }
}
