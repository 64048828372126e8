/*
 * Runs a background entry that opens a named pipe for the current session and, while the registry
 * booster mode is Auto, reports the foreground window's name to the HSA client once every
 * SleepTime milliseconds. Pipe messages start or stop this loop. Lock and logout stop the loop and
 * remember whether it was running; unlock and logon restart it only if it was. The static
 * _getStarted flag both guards against a second loop and tells the running loop to stop.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.NetworkBoosterModule.Models;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.NetworkBooster
{
    public class Entry : BaseEntry
    {
        public static PipeServerV2 _pipeServer;
        /// <summary>
        /// The loop re-reads this on each pass, so clearing it ends the loop at its next check,
        /// after at most one delay.
        /// </summary>
        private static bool _getStarted;
        /// <summary>
        /// Lock and logout both set this, so a second lock or logout is ignored until an unlock or
        /// logon clears it.
        /// </summary>
        private static bool _isUserLocked;
        /// <summary>
        /// Holds _getStarted as it was when the user locked or logged out, so the matching unlock
        /// or logon knows whether to restart.
        /// </summary>
        private bool _monitorState;
        private RegistryKey _regPath;
        NetworkBoosterEnums.NetworkDualForceInfo.BoosterMode _boosterMode;

        NetworkBoosterForegroundAppDetect appDetect = new NetworkBoosterForegroundAppDetect();

        public enum BackgroundMonitor
        {
            Start = 0,
            Stop = 1
        }

        public override bool Dispose()
        {
            _pipeServer.Dispose();
            _pipeServer = null;
            _getStarted = false;
            return true;
        }

        public override bool Initial()
        {
            // The session id suffix gives each user session its own pipe name.
            _pipeServer = new PipeServerV2($"IXVEVO.Omen.Background.NetworkBooster{Process.GetCurrentProcess().SessionId}", ReceiveMsg, null, false, 3);
            _pipeServer.StartServer();
            // StartMonitor re-checks the registry, so Initial returns true even when no loop
            // starts.
            StartMonitor();
            return true;
        }

        private void StartMonitor()
        {
            if (_getStarted == false && IsSupport())
            {
                this.LogInfo($"NetworkBoosterBG: StartMonitor for auto mode.");
                // The flag is set before the task launches, so a repeated Start arriving meanwhile
                // does not launch a second loop.
                _getStarted = true;

                Task.Run(async () =>
                {
                    await NetworkBoosterHSAClient.InitialRealtekSDK();

                    try
                    {
                        while (_getStarted)
                        {
                            //Detect the active window name
                            await NetworkBoosterHSAClient.SetTopProcess(appDetect.GetActiveWindowName());
                            await Task.Delay(NetworkBoosterConstants.SleepTime);
                        }
                    }
                    catch (Exception)
                    {
                        // Clearing the flag after any failure lets a later Start launch a new
                        // loop.
                        _getStarted = false;
                    }
                });
            }
        }

        private void StopMonitor()
        {
            if (_getStarted == true)
            {
                this.LogInfo($"NetworkBoosterBG: Stop monitor.");
                _getStarted = false;
            }
        }

        public override void PowerEvent(object arg)
        {
        }

        public void ReceiveMsg(object msg)
        {

            // msg must be a PerseusRevMsg or the cast throws; FuncType 0 starts the loop, 1 stops
            // it, and any other value is ignored.
            switch ((int)((PerseusRevMsg)msg).FuncType)
            {
                case (int)BackgroundMonitor.Start:
                    this.LogInfo($"NetworkBoosterBG: BackgroundMonitor.Start");
                    StartMonitor();
                    break;
                case (int)BackgroundMonitor.Stop:
                    this.LogInfo($"NetworkBoosterBG: BackgroundMonitor.Stop");
                    StopMonitor();
                    break;
                default:
                    break;
            }
        }

        public override void UserLock()
        {
            if (_isUserLocked == false)
            {
                this.LogInfo($"NetworkBoosterBG: User lock");
                _isUserLocked = true;
                // The snapshot must be taken before StopMonitor clears the flag.
                _monitorState = _getStarted;
                StopMonitor();
            }
        }

        public override void UserLogon()
        {
            if (_isUserLocked == true)
            {
                this.LogInfo($"NetworkBoosterBG: User Logon");
                _isUserLocked = false;
                if (_monitorState == true)
                    StartMonitor();
            }
        }

        public override void UserLogout()
        {
            if (_isUserLocked == false)
            {
                this.LogInfo($"NetworkBoosterBG: User Logout");
                _isUserLocked = true;
                _monitorState = _getStarted;
                StopMonitor();
            }
        }

        public override void UserUnlock()
        {
            if (_isUserLocked == true)
            {
                this.LogInfo($"NetworkBoosterBG: User unlock");
                _isUserLocked = false;
                if (_monitorState == true)
                {
                    StartMonitor();
                }
            }
        }

        public bool IsSupport()
        {
            try
            {
                // If the key is missing, OpenSubKey returns null and the next line throws; the
                // catch logs the error and the method returns false.
                _regPath = Registry.LocalMachine.OpenSubKey(NetworkBoosterConstants.NBRegPath, false);
                // A missing value or a non-int value also throws here. For example, Mode 1 is Auto
                // and gives true, while 2 (Custom) or 0 (Off) gives false.
                _boosterMode = (NetworkBoosterEnums.NetworkDualForceInfo.BoosterMode)_regPath.GetValue("Mode");

                if (_boosterMode == NetworkBoosterEnums.NetworkDualForceInfo.BoosterMode.Auto)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                this.LogInfo(ex.ToString());
            }
            return false;
        }
    }
}
