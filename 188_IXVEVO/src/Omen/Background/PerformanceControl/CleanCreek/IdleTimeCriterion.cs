/*
 * Measures how long the user has gone without keyboard or mouse input and passes once that time
 * reaches a threshold. A one-second repeating timer, started in the constructor, polls the Windows
 * last-input tick and turns it into idle seconds. Run compares the latest value against the
 * threshold. StartMonitor and StopMonitor do nothing, so sampling runs from construction until
 * Dispose stops the timer.
 */
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Runtime.InteropServices;
using System.Timers;

namespace IXVEVO.Omen.Background.PerformanceControl.CleanCreek
{
    public class IdleTimeCriterion : ICriterion, IDisposable
    {
        #region UserInput implementation based on
        //http://stackoverflow.com/questions/10403478/how-to-use-getlastinputinfo-to-detect-desktop-activity
        //http://www.codeproject.com/Articles/5004/IdleUI-NET-Class-Library-to-Detect-when-the-User-H

        [DllImport("user32.dll")]
        static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        private System.Timers.Timer _userInputTimer;
        private System.Timers.Timer UserInputTimer
        {
            get
            {
                if (_userInputTimer == null)
                {
                    // The lazy getter creates and wires the timer on first use, so the constructor
                    // and Dispose work on the same instance.
                    _userInputTimer = new Timer()
                    {
                        Interval = 1000, // 1 sec
                        AutoReset = true
                    };
                    _userInputTimer.Elapsed += UserInputTimer_Elapsed;
                }
                return _userInputTimer;
            }
        }
        #endregion

        protected double _userInputIdleTime;
        private readonly int _threashold;
        public IdleTimeCriterion(int threashold)
        {
            _threashold = threashold;
            // Starting the baseline at 0 means the first poll normally sees a changed tick and
            // resets, so idle counting begins at that poll.
            _previousLastInput = 0;
            _idleStart = DateTime.Now;

            UserInputTimer.Start();
        }

        public void Dispose()
        {
            UserInputTimer.Stop();
            _userInputIdleTime = 0;
        }

        public void StartMonitor()
        {
        }

        public void StopMonitor()
        {
        }

        public CleanCreekCriterion Run(int value = 0)
        {
            // The threshold is in milliseconds and the idle time in seconds. Example: a threshold
            // of 300000 with 299.5 idle seconds gives 299500 < 300000, so the check fails.
            if (_userInputIdleTime * 1000 < _threashold)
            {
                return CleanCreekCriterion.ErrorInsufficientIdle;
            }
            return CleanCreekCriterion.OK;
        }

        private void UserInputTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _userInputIdleTime = GetIdleSeconds();
        }

        /// <summary>
        /// These are static, so all instances share one baseline and each instance's timer updates
        /// it.
        /// </summary>
        private static uint _previousLastInput;
        private static DateTime _idleStart;

        private static uint GetLastInputInfoValue()
        {
            LASTINPUTINFO lastInPut = new LASTINPUTINFO();
            lastInPut.cbSize = (uint)Marshal.SizeOf(lastInPut);
            GetLastInputInfo(ref lastInPut);
            return lastInPut.dwTime;
        }

        private static double GetIdleSeconds()
        {
            double lastDetected = 0;

            try
            {
                uint lastInputTick = GetLastInputInfoValue();
                // dwTime is not changed - no input from user
                if (lastInputTick == _previousLastInput)
                {
                    // Idle time counts from when a poll last saw the tick change, not from the
                    // input itself, so it can trail real idleness by up to one timer interval.
                    lastDetected = (DateTime.Now - _idleStart).TotalSeconds;
                }
                else // there is an input from user - reset counter
                {
                    lastDetected = 0;
                    _idleStart = DateTime.Now;
                }
                _previousLastInput = lastInputTick;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and 0 is returned, which makes Run report
                // insufficient idle time.
                OMENEventSource.Log.Error($"{nameof(GetIdleSeconds)}(), {ex.Message}");
            }
            return lastDetected;
        }
    }
}
