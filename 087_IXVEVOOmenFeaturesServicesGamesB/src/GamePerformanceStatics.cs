/*
 * Collects frame-rate samples while games run and reports one analytics event each time a game
 * exits. Launch and close events keep two dictionaries keyed by the game's friendly name: one
 * holds a start time and the other a list of FPS samples. Both are guarded by _lock. Each launch
 * asks the overlay helper over a named pipe to send FPS, and a close that leaves no game running
 * asks it to stop. FPS values arrive through this class's own pipe server and are appended on the
 * UI dispatcher. At close, the duration and the minimum, maximum and average FPS are packed into a
 * label sent to the analytics service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Features.Services.Games.Common;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;

namespace IXVEVO.Omen.Features.Services.Games.Background {

    public class GamePerformanceStatics
    {

        /// <summary>
        /// Guards both dictionaries; it is taken by the launch and close handlers and by the
        /// dispatcher callback that appends FPS samples.
        /// </summary>
        private readonly object _lock;

        /// <summary>
        /// Shared by every instance and created only when the first instance is constructed; the
        /// pipe name is suffixed with the current process's session id.
        /// </summary>
        private static PipeClient _pipeOverlayHelperClient = null;
        /// <summary>
        /// Created and started once per process, so later instances reuse it and the ReceiveMsg of
        /// the first instance stays bound to incoming messages.
        /// </summary>
        private static PipeServer _pipeServer = null;
        private static string _pipeServerName = string.Empty;

        private const string GA_CATEGORY = "GameExits";
        /// <summary>
        /// Maps each friendly name to the FPS samples received since that game launched; each
        /// sample is appended to every entry, so games running together collect the same values.
        /// </summary>
        private Dictionary<string, List<int>> _runningGamesFPS = new Dictionary<string, List<int>>();
        /// <summary>
        /// Maps each friendly name to the local time its launch event was handled; SendGA measures
        /// play duration from it.
        /// </summary>
        private Dictionary<string, DateTime> _runningGamesTime = new Dictionary<string, DateTime>();

        public GamePerformanceStatics()
        {
            this.LogInfo(nameof(GamePerformanceStatics), "Constructor");
            _lock = new object();

            if (_pipeOverlayHelperClient == null)
                _pipeOverlayHelperClient = new PipeClientV3("IXVEVO.Omen.OverlayHelper.DesktopApp" + System.Diagnostics.Process.GetCurrentProcess().SessionId);

            _pipeServerName = "IXVEVO.Omen.Features.Services.Games.Background.GamePerformanceStatics" + System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString();

            if (_pipeServer == null)
            {
                _pipeServer = new PipeServerV3(_pipeServerName, ReceiveMsg);
                _pipeServer.StartServer();
            }

            // Launch events carry parameters whose App is passed on, while close events hand the
            // App to OnGameClosed directly.
            GameLaunchedEvent.Instance.Subscribe(eventParameters => OnGameLaunched(eventParameters.App));
            GameClosedEvent.Instance.Subscribe(OnGameClosed);
        }

        private void OnGameLaunched(Features.Services.Games.Common.GameList.App app)
        {
            lock (_lock)
            {
                this.LogInfo(nameof(OnGameLaunched), nameof(OnGameLaunched));
                if (app == null)
                {
                    this.LogInfo(nameof(OnGameLaunched) + " app == null", nameof(OnGameLaunched));
                    return;
                }
                this.LogInfo(nameof(OnGameLaunched) + " app : " + app.FriendlyName, nameof(OnGameLaunched));
                try
                {
                    // A relaunch under the same friendly name discards the earlier samples and
                    // start time, so the new session starts empty.
                    if (_runningGamesFPS.ContainsKey(app.FriendlyName))
                    {
                        _runningGamesFPS.Remove(app.FriendlyName);
                        this.LogInfo(nameof(OnGameLaunched) + " app : " + app.FriendlyName + " already exist in _runningGames FPS", nameof(OnGameLaunched));
                    }
                    if (_runningGamesTime.ContainsKey(app.FriendlyName))
                    {
                        _runningGamesTime.Remove(app.FriendlyName);
                        this.LogInfo(nameof(OnGameLaunched) + " app : " + app.FriendlyName + " already exist in _runningGames Time", nameof(OnGameLaunched));
                    }
                    _runningGamesFPS.Add(app.FriendlyName, (new List<int>()));
                    _runningGamesTime.Add(app.FriendlyName, DateTime.Now);
                }
                catch (Exception ex)
                {
                    this.LogError(nameof(OnGameLaunched) + " exception: " + ex.Message, nameof(OnGameLaunched));
                }

                // Runs after the try block, so monitoring is requested even if updating the
                // dictionaries failed; the request is sent on every launch, not only the first.
                RegisterForMonitoringFPS(true);
            }
        }
        private void OnGameClosed(Features.Services.Games.Common.GameList.App app)
        {
            // Read before taking the lock; the value is 1 only when the system optimizer status
            // shows a boost triggered by game launch, otherwise 0.
            int boosterStatus = IXVEVO.Omen.Background.SystemOptimizerBg.Entry.STATUS ==
                SystemOptimizer.ServiceOperator.BoostTriggeredByGameLaunch ? 1 : 0;

            lock (_lock)
            {
                this.LogInfo(nameof(OnGameClosed), nameof(OnGameClosed));
                if (app == null)
                {
                    this.LogInfo(nameof(OnGameClosed) + " app == null", nameof(OnGameClosed));
                    return;
                }
                this.LogInfo(nameof(OnGameClosed) + " app : " + app.FriendlyName, nameof(OnGameClosed));
                try
                {
                    // Reports only when both the start time and the samples exist, meaning the
                    // launch was seen; a close without a matching launch is only cleaned up.
                    if (_runningGamesFPS.ContainsKey(app.FriendlyName) && _runningGamesTime.ContainsKey(app.FriendlyName))
                    {
                        SendGA(app.GetMetaDataId(), boosterStatus, _runningGamesTime[app.FriendlyName], _runningGamesFPS[app.FriendlyName]);
                    }
                    if (_runningGamesFPS.ContainsKey(app.FriendlyName))
                    {
                        _runningGamesFPS.Remove(app.FriendlyName);
                    }
                    if (_runningGamesTime.ContainsKey(app.FriendlyName))
                    {
                        _runningGamesTime.Remove(app.FriendlyName);
                    }
                    // Monitoring is turned off only after the last tracked game has closed.
                    if (_runningGamesFPS.Count == 0)
                    {
                        RegisterForMonitoringFPS(false);

                    }
                }
                catch (Exception ex)
                {
                    this.LogError(nameof(OnGameClosed) + " exception: " + ex.Message, nameof(OnGameClosed));
                }
                this.LogInfo(nameof(OnGameClosed) + " end", nameof(OnGameClosed));
            }
        }
        /// <param name="boosterStatus">
        /// Whether boost triggered by game launch or not
        /// 0: not trigger
        /// 1: yes trigger
        /// </param>
        private void SendGA(string metaDataID, int boosterStatus, DateTime lastTime, List<int> fpsData)
        {
            var durationTimeSpan = DateTime.Now - lastTime;
            // A zero or negative duration, for example after the clock moved back, sends no event.
            if (durationTimeSpan.TotalMinutes <= 0)
            {
                this.LogInfo(nameof(SendGA) + " : TotalMinutes <= 0 , DateTime.Now=" + string.Format("{0:u}", DateTime.Now) + ", lastTime=" + string.Format("{0:u}", lastTime), nameof(SendGA));
                return;
            }
            // Default label when there are no nonzero samples: the rounded-up minutes followed by
            // three zeros, so 2.3 minutes gives 3,0,0,0.
            string gaLabel = Convert.ToInt32(Math.Ceiling(durationTimeSpan.TotalMinutes)).ToString() + ",0,0,0";

            if (fpsData.Count > 0)
            {
                //will send min_fps,max_fps, average_fps of the game without zero
                //remove value of zero
                List<int> fpsData_RemoveZero = fpsData.Where(i => i != 0).ToList();

                // If every sample was zero, the default label is kept. For example, samples 0, 50,
                // 60, 0, 70 leave 50, 60, 70, so a 2.3-minute session yields 3,50,70,60.
                // Convert.ToInt32 rounds the average to the nearest integer, with ties going to
                // even.
                if (fpsData_RemoveZero.Count > 0)
                {
                    var minFPS = fpsData_RemoveZero.Min();
                    var maxFPS = fpsData_RemoveZero.Max();
                    var avgFPS = Convert.ToInt32(fpsData_RemoveZero.Average());
                    gaLabel = Convert.ToInt32(Math.Ceiling(durationTimeSpan.TotalMinutes)).ToString() + "," + minFPS.ToString() + "," + maxFPS.ToString() + "," + avgFPS.ToString();
                }
                this.LogInfo(nameof(SendGA) + " : " + $"{nameof(gaLabel)} = {gaLabel} , {nameof(boosterStatus)}={boosterStatus}, {nameof(fpsData_RemoveZero)}={fpsData_RemoveZero.Count}", nameof(SendGA));
            }
            else
            {
                this.LogInfo(nameof(SendGA) + " : " + $"no data, {nameof(fpsData)}.Count = {fpsData.Count}", nameof(SendGA));
            }

            // A fresh GUID is used as the action for every event, so no two exits share an action
            // value.
            string gaAction = Guid.NewGuid().ToString();

            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(gaAction, GA_CATEGORY, metaDataID, gaLabel, boosterStatus);
        }

        private void RegisterForMonitoringFPS(bool register)
        {
            try
            {
                // Messages go out only when the overlay helper's pipe server exists; any exception
                // is logged and swallowed.
                bool isServerExist = (bool)_pipeOverlayHelperClient?.IsServerExist();
                if (isServerExist) {
                    PerseusRevMsg message = new PerseusRevMsg
                    {
                        FuncType = register? 5 : 6,
                        SendParameter = "RegisterForMonitoringFPS"
                    };
                    _pipeOverlayHelperClient.SendMsg(message);
                }
                
            }
            catch (Exception ex)
            {
                this.LogError(nameof(RegisterForMonitoringFPS) + " exception: " + ex.Message, nameof(RegisterForMonitoringFPS));
            }
        }

        private void ReceiveMsg(object obj)
        {
            PerseusRevMsg message;
            try
            {
                message = (PerseusRevMsg)obj;
                // Only function code 1 with a non-empty parameter is handled; all other messages
                // are ignored.
                if (message.FuncType == 1 && message.SendParameter.ToString() != string.Empty) //FuncType = 1 : SendFPS
                {
#pragma warning disable VSTHRD001
                    // Samples are appended on the WPF dispatcher. Invoke blocks the pipe callback
                    // until the append finishes and passes exceptions back, so a non-numeric value
                    // is caught and logged below.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        string sFPS = message.SendParameter.ToString();
                        lock (_lock)
                        {
                            foreach (KeyValuePair<string, List<int>> entry in _runningGamesFPS)
                            {
                                entry.Value.Add(Convert.ToInt32(sFPS));
                            }
                        }
                    });
#pragma warning restore VSTHRD001
                }
            }
            catch (Exception ex)
            {
                this.LogError(nameof(ReceiveMsg) + " exception: " + ex.Message, nameof(ReceiveMsg));
            }
        }
    } 
}
