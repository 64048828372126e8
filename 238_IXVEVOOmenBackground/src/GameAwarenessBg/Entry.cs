/*
 * Runs the game-awareness background module. Initial opens the pipe clients and the incoming pipe
 * server, builds the game-time and game-list managers over one GamesLiteRepository, subscribes to
 * network changes and starts building the game list. The list is rebuilt on a background task,
 * verified against the cloud when online, and then pushed to the tracker. Incoming pipe messages
 * are dispatched by their mapped name to list updates and tracking, and results go back to the
 * foreground through a semaphore-guarded client. Power and session-lock events pause or resume app
 * tracking.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.ConsentManager;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.GameTracking;
using IXVEVO.Omen.GamesCommonLib.Pipe;
using IXVEVO.Omen.GamesCommonLib.Repository;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Background.GameAwarenessBg
{
    public class Entry : BaseEntry
    {
        // common
        private readonly OCCCommonStore _commonStore = new OCCCommonStore();
        private ConsentDataStore _consentDataStore;
        private PipeClient _mqttPipeClient;
        private PipeClient _pipeClient;
        private PipeServer _pipeServer;
        /// <summary>
        /// One-slot semaphore, so only one send to the foreground pipe runs at a time.
        /// </summary>
        private SemaphoreSlim _pipeClientLock;
        private bool IsHost => DeviceModel.IsOmen || DeviceModel.IsPavilionGaming;

        private AppUsageDelegate _appUsageDelegate;
        private GameTimeManager _gameTimeManager;
        private GameListManager _gameListManager;

        /// <summary>
        /// Signature of the usage callback handed to GameTimeManager; Initial binds it to
        /// UploadAppUsage.
        /// </summary>
        internal delegate void AppUsageDelegate(App app);
        public override bool Initial()
        {
            LogInfo("GamesBg background initialization.");

            _appUsageDelegate = UploadAppUsage;
            _consentDataStore = new ConsentDataStore();
            _mqttPipeClient = new SecurePipeClient("IXVEVO.Omen.Core.Mqtt.Background");
            _pipeClient = new SecurePipeClient("IXVEVO.Omen.Background.GameAwarenessFg");
            // Incoming messages arrive in ReceiveMsg; the server starts before the first game-list
            // build, so messages can arrive while that build is still running.
            _pipeServer = new SecurePipeServer("IXVEVO.Omen.Background.GameAwarenessBg", ReceiveMsg, true, null, 3);
            _pipeClientLock = new SemaphoreSlim(1);
            _pipeServer.StartServer();
            var gamesLiteRepository = new GamesLiteRepository();

            // Both managers share one repository instance.
            _gameTimeManager = new GameTimeManager(_appUsageDelegate, gamesLiteRepository);
            _gameListManager = new GameListManager(gamesLiteRepository, FeatureToggle.Instance);
            
            // Removing the handler before adding it keeps a single subscription even if Initial
            // runs more than once.
            Networking.NetworkStateChanged -= Networking_NetworkStateChanged;
            Networking.NetworkStateChanged += Networking_NetworkStateChanged;
            
            // Passing false skips the UI notice at startup; the tracker refresh still runs.
            SetupGamesList(false);

            return true;
        }

        public void SetupGamesList(bool doUIRefresh = true)
        {
            // Fire-and-forget: the caller returns before the list is built, and failures inside
            // the task are not reported back to it.
            Task.Run(async () =>
            {
                var appList = await _gameListManager.SetupGamesList().ConfigureAwait(false);
                // Online, apps are verified and their cloud metadata synced; offline, only locally
                // indexed apps already typed as games are saved.
                if (Networking.IsInternetAvailable)
                {
                    var verifiedGameList = await _gameListManager.VerifyGamesFromApps(appList).ConfigureAwait(false);
                    await _gameListManager.SyncCloudMetadata(verifiedGameList).ConfigureAwait(false);
                }
                else
                {
                    var localGameList = appList.Where(x => x.AppType == App.APPTYPE_GAME).ToList();

                    LogInfo("No internet available. Adding locally indexed games to database.");

                    _gameListManager.UpdateApps(localGameList);
                }

                if (doUIRefresh)
                {
                    await SendGameListUpdatedToUI().ConfigureAwait(false);
                }
                // Runs in both cases, after the optional UI notice.
                await AppTrackingManager.Instance.RefreshGameInTracker();
            }).ConfigureAwait(false);
        }

        public override bool Dispose()
        {
            _gameTimeManager.Dispose();
            Networking.NetworkStateChanged -= Networking_NetworkStateChanged;
            return true;
        }

        private void Networking_NetworkStateChanged(object sender, EventArgs e)
        {
            try
            {
                // Once the connection returns, usage items cached while offline are processed;
                // errors are logged and not rethrown.
                if (Networking.IsInternetAvailable)
                {
                    _gameTimeManager.ProcessCachedItems();
                }
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
            }
        }

        private async Task SendGameListUpdatedToUI()
        {
            LogInfo($"SendGameListUpdatedToUI");
            await SendToForeground(GamesPipeEventStr.APPLIST_UPDATED);
        }

        private async Task SendToForeground(string message, object parameter = null, int timeout = 200)
        {
            var msg = new GameAwarenessBgRevMsg()
            {
                FuncType = message,
                SendParameter = parameter
            };

            // Waits on the one-slot semaphore before sending; the timeout, 200 by default, is
            // passed through unchanged.
            await _pipeClientLock.TryRunFuncWithLockAsync(async () =>
                                        await _pipeClient.SendMsgAsync(msg, timeout));
        }

        public void ReceiveMsg(object msg)
        {
            // A message of any other type makes this cast throw before the try block is reached.
            var revMsg = (MqttBgRevMsg)msg;
            LogInfo($"ReceiveMsg: {revMsg.FuncType}");
            try
            {
                // Handing the work to a task lets the pipe callback return at once; the catch
                // covers only starting the task, not errors inside ProcessPipeMsg.
                Task.Run(async () =>
                {
                    await ProcessPipeMsg(revMsg);
                });
            }
            catch (Exception ex)
            {
                LogError("Error while process message from Pipe. FuncType " + revMsg.FuncType + " and Ex: " + ex.Message);
            }
        }

        private async Task ProcessPipeMsg(MqttBgRevMsg revMsg)
        {
            LogInfo($"Message on pipe received: {revMsg.FuncType}");
            // FuncType is translated through GamesBgConstants.KeyToMessageMap; mapped names not
            // listed below are ignored.
            switch (GamesBgConstants.KeyToMessageMap[(revMsg.FuncType)])
            {
                case "ADD_NEW_APP":
                    var exePath = CommonStr.ConvertToObject<string>(revMsg.SendParameter);
                    // Adds the app from its executable path, then tells the foreground that the
                    // list changed.
                    await _gameListManager.AddNewApp(exePath);
                    await SendGameListUpdatedToUI();
                    break;
                case "REFRESH":
                    // Not awaited; this rebuild also sends the UI refresh when it finishes.
                    SetupGamesList();
                    break;
                case "GAME_LIST_CHANGED":
                    await AppTrackingManager.Instance.RefreshGameInTracker();
                    break;
                case "UPDATE_APP":
                    // Stores the app, then registers it for tracking.
                    var app = CommonStr.ConvertToObject<App>(revMsg.SendParameter);
                    _gameListManager.UpdateApp(app);
                    AppTrackingManager.Instance.AddAppForTracking(app);
                    break;
                case "UPDATE_APPS":
                    var apps = CommonStr.ConvertToObject<System.Collections.Generic.List<App>>(revMsg.SendParameter);
                    _gameListManager.UpdateApps(apps);
                    foreach (var listedApp in apps)
                    {
                        AppTrackingManager.Instance.AddAppForTracking(listedApp);
                    }
                    break;
            }
        }

        private void LogInfo(string msg)
        {
            OMENEventSource.Log.Info("GameAwarenessBg: " + msg);
        }

        private void LogError(string msg)
        {
            OMENEventSource.Log.Error("GameAwarenessBg: " + msg);
        }

        /// <summary>
        /// Passed to GameTimeManager through _appUsageDelegate: it stores the updated app and
        /// forwards it to the foreground as GAME_TIME_UPDATED. Because it is async void, the caller
        /// does not wait for the send to finish.
        /// </summary>
        internal async void UploadAppUsage(IXVEVO.Omen.GamesCommonLib.GameList.App app)
        {
            _gameListManager.UpdateApp(app);
            await SendToForeground(GamesPipeEventStr.GAME_TIME_UPDATED, app);
        }

        #region base overrides

        public override void PowerEvent(object arg)
        {
            var obj = (Core.Common.PowerEventObject)arg;
            // Flags is cast through int to uint to match the PBT_ constants; automatic resume
            // resumes tracking, suspend pauses it, and all other power events are ignored.
            switch ((uint)(int)obj.Payload.Flags)
            {
                case Core.Common.SystemCommands.PBT_APMRESUMEAUTOMATIC:
                    {
                        AppTrackingManager.Instance.Resume();
                        break;
                    }
                case Core.Common.SystemCommands.PBT_APMSUSPEND:
                    {
                        AppTrackingManager.Instance.Pause();
                        break;
                    }
            }

        }

        /// <summary>
        /// Locking the session pauses tracking, and unlocking it resumes tracking, just as suspend
        /// and resume do.
        /// </summary>
        public override void UserLock()
        {
            LogInfo("User Locked the screen pausing");
            AppTrackingManager.Instance.Pause();
        }

        public override void UserUnlock()
        {
            LogInfo("User unlocked the screen resuming");
            AppTrackingManager.Instance.Resume();
        }
        #endregion
    }
}
