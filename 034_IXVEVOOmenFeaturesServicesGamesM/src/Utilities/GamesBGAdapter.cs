/*
 * Bridges the foreground games UI and a background games process. Requests go out through the
 * games pipe client's SendMessageToBg, while messages from the background arrive on a pipe server
 * started in the constructor and are passed to BGEventReceived, then SendMessageToForeground,
 * which calls every callback added with RegisterForEvents on the WPF dispatcher thread. List
 * queries read the games repository directly and turn the App records into MyGame collections
 * through MyGamesUtils and the injected factory. LaunchGame ties these together: it launches the
 * game, records usage, may start the system optimizer over a second, session-specific pipe, and
 * always notifies listeners.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Features.Services.Games.Common;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces;
using IXVEVO.Omen.Features.Services.Games.Common.GameTime;
using IXVEVO.Omen.Features.Services.Games.Common.Pipe;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.SystemOptimizer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    public class GamesBGAdapter:IGamesBGAdapter, IDisposable
    {
        /// <summary>
        /// Callback shape for messages passed to the foreground: the message is a function-type
        /// string such as GAME_LAUNCHED, and param is its payload (a MyGame when sent from
        /// LaunchGame).
        /// </summary>
        public delegate void GamesBGMessage(string message, object param);
        /// <summary>
        /// Together with DELAY_TIMES, this gives GameBoostHandler up to 10 checks 1000 ms apart,
        /// about 10 seconds, for the optimizer pipe server to appear.
        /// </summary>
        private const int COUNT_TIMES = 10;
        private const int DELAY_TIMES = 1000;
        private readonly IGamesRepository _appsDataRepository;
        private readonly IGameLauncher _gameLauncher;
        private readonly IGamesPipeClient _gamesPipeClient;
        private readonly PipeClient _pipeBoosterClient;
        private readonly PipeServer _pipePostEventsServer;
        /// <summary>
        /// Multicast delegate built up by RegisterForEvents and invoked only on the UI thread by
        /// SendMessageToForeground.
        /// </summary>
        private GamesBGMessage _receiveMessage;

        public GamesBGAdapter(IGamesRepository appsDataRepository, IGamesPipeClient gamesPipeClient, IGameLauncher gameLauncher, IMyGameFactory myGameFactory)
        {
            this._appsDataRepository = appsDataRepository;
            this._gamesPipeClient = gamesPipeClient;
            this._gameLauncher = gameLauncher;
            this.MyGameFactory = myGameFactory;
            // The server starts listening as soon as the adapter is built, so background messages
            // can arrive before any callback is registered; those calls then find _receiveMessage
            // null and are dropped.
            this._pipePostEventsServer = new SecurePipeServer("IXVEVO.Omen.Background.GameAwarenessFg", BGEventReceived);
            _pipePostEventsServer.StartServer();
            // Including the session id in the pipe name means the client targets the optimizer in
            // the same Windows session; in session 1, for example, the name ends in "DesktopApp1".
            var _currentSession = Process.GetCurrentProcess().SessionId;
            this._pipeBoosterClient = new PipeClientV3($"IXVEVO.Omen.SystemOptimizer.DesktopApp{_currentSession}");
        }

        private IMyGameFactory MyGameFactory { get; }

        /// <summary>
        /// Declared async void, so callers cannot await the send or see whether it succeeded.
        /// </summary>
        public async void AddNewApp(string appPath)
        {
            await _gamesPipeClient.SendMessageToBg(GamesPipeEventStr.ADD_NEW_APP, appPath).ConfigureAwait(false);
        }
        public void Dispose()
        {
            _pipePostEventsServer?.Dispose();
            // Passing the whole combined delegate to its own removal clears the entire invocation
            // list, so no callbacks run after disposal.
            UnRegisterForEvents(_receiveMessage);
        }
        public ObservableCollection<MyGame> GetAllOtherApps()
        {
            return MyGamesUtils.GetMyGameListFromAppList(_appsDataRepository.GetAllOtherApps(), MyGameFactory);
        }
        public ObservableCollection<MyGame> GetAllApps()
        {
            return MyGamesUtils.GetMyGameListFromAppList(_appsDataRepository.GetAllApps(), MyGameFactory);
        }

        /// <summary>
        /// Gets all games in db.
        /// </summary>
        public ObservableCollection<MyGame> GetAllGamesInDatabase()
        {
            return MyGamesUtils.GetMyGameListFromAppList(_appsDataRepository.GetAllGamesInDatabase().ToList(), MyGameFactory);
        }

        public bool DeleteApp(App app)
        {
            return this._appsDataRepository.DeleteApp(app.ID);
        }

        /// <summary>
        /// With enableLocalTime, the lists are built synchronously from the given time service and
        /// repository. Otherwise the async overloads are awaited, and they get neither of these.
        /// </summary>
        public virtual async Task<ObservableCollection<MyGame>> GetAwarenessGameList(bool enableLocalTime, bool last24, bool sortOnUsage,
            IGameTimeService gameTimeService)
        {
            if (enableLocalTime)
            {
                if (last24)
                {
                    return MyGamesUtils.GetMyGameForAwarenessLast24(sortOnUsage, gameTimeService, _appsDataRepository, MyGameFactory);
                }
                return MyGamesUtils.GetMyGameForAwarenessLast7Days(sortOnUsage, gameTimeService, _appsDataRepository, MyGameFactory);
            }

            ObservableCollection<MyGame> awarenessGameList;
            if (last24)
            {
                awarenessGameList = await MyGamesUtils.GetMyGameForAwarenessLast24(sortOnUsage, MyGameFactory).ConfigureAwait(false);
            }
            else
            {
                awarenessGameList = await MyGamesUtils.GetMyGameForAwarenessLast7Days(sortOnUsage, MyGameFactory).ConfigureAwait(false);
            }

            return awarenessGameList;
        }

        public ObservableCollection<MyGame> GetFavoriteList(bool includeUninstalledGames = false)
        {
            var allGames = GetGamesList(includeUninstalledGames);
            return new ObservableCollection<MyGame>(from game in allGames where game.Favorite select game);
        }

        public ObservableCollection<MyGame> GetGamesList(bool includeUninstalledGames = false)
        {
            var visibleAppsList = _appsDataRepository.GetAllGames(false).ToList(); //For detecting items that are new to db
            if (includeUninstalledGames)
            {
                // Adds entries from the full database whose launcher is OTHERS and which have no
                // visible entry with the same launcher and MetadataId. For example, an OTHERS game
                // with metadata "42" is added only if no visible OTHERS game has "42".
                var supportedUninstalledGamesList = from game in _appsDataRepository.GetAllGamesInDatabase()
                                                    where game.Launcher == Platform.OTHERS
                                                    let isNew = !visibleAppsList.Any(
                                                        (game2) =>
                                                            (game.Launcher == game2.Launcher && game.MetadataId == game2.MetadataId)
                                                    )
                                                    where isNew
                                                    select game;
                visibleAppsList.AddRange(supportedUninstalledGamesList);
            }

            return MyGamesUtils.GetMyGameListFromAppList(visibleAppsList, MyGameFactory);
        }

        public ObservableCollection<MyGame> GetLocalGamesList()
        {
            // Leaves out games from the preview/test-mode launcher; GameBoostHandler also skips
            // that launcher.
            return MyGamesUtils.GetMyGameListFromAppList(_appsDataRepository.GetAllGames().Where(game => game.Launcher != Platform.STAR_WARS_THE_OLD_REPUBLIC_PREVIEW_TEST_MODE).ToList(), MyGameFactory);
        }

        /// <summary>
        /// Gets all uninstalled games 
        /// </summary>
        public ObservableCollection<MyGame> GetUninstalledGames()
        {
            return MyGamesUtils.GetMyGameListFromAppList(GetUninstalledApps(), MyGameFactory);
        }

        private List<App> GetUninstalledApps()
        {
            return this._appsDataRepository.GetAllGamesInDatabase().Where(x => x.IsUninstalled).ToList();
        }

        /// <summary>
        /// Returns true once any game has a non-empty MetadataId. An empty list leaves the index at
        /// -1 and gives false.
        /// </summary>
        public bool HasGameMetadata()
        {
            var appTupleIndex = -1;
            var appTupleList = _appsDataRepository.GetAllGames().ToList();
            if (appTupleList != null)
            {
                appTupleIndex = appTupleList.FindIndex(delegate (App app) { return !string.IsNullOrEmpty(app.MetadataId); });
            }

            return !(appTupleIndex == -1);
        }

        /// <summary>
        /// Launches game and returns true if app launched or false if an error occured.
        /// </summary>
        /// <param name="game">Game to launch</param>
        /// <param name="isBoostAllEnabled">Is Boost All enabled? </param>
        public bool LaunchGame(MyGame game, bool isBoostAllEnabled)
        {
            // Saves the current override cursor so it can be restored after the synchronous launch
            // call, which blocks the caller while the wait cursor shows.
            var cursor = System.Windows.Input.Mouse.OverrideCursor;
            System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Wait);

            var errorMessages = _gameLauncher.LaunchGame(game.GameNode);

            System.Windows.Input.Mouse.SetCursor(cursor);

            // Analytics are sent only for launches not started from a widget.
            if (game.MyGamesWidgetType == Enums.MyGamesWidgetType.NoWidget)
                SendLaunchGameAnalytics(game, errorMessages);

            // Success means the launcher returned null or an empty error string. Any text counts
            // as a failure.
            var isGameLaunchSuccessful = string.IsNullOrEmpty(errorMessages);
            if (isGameLaunchSuccessful)
            {
                // Last-used time is stored as whole seconds since the Unix epoch in UTC, and only
                // after a successful launch.
                _appsDataRepository.UpdateLastUsedTime(game.GameNode.ID, DateTimeUtil.GetCurrentSecondSinceEpochUtc());
                GameBoostHandler(game.GameNode, isBoostAllEnabled);
            }

            // Listeners get GAME_LAUNCHED whether or not the launch succeeded, so they must check
            // the game's own state.
            SendMessageToForeground(GamesPipeEventStr.GAME_LAUNCHED, game);
            return isGameLaunchSuccessful;
        }

        private void SendLaunchGameAnalytics(MyGame game, string launchErrorString)
        {
            var playClickType = game.PlayClickedBy.ToString();
            // On failure the error text is reported. On success the metadata id/launcher tag is
            // reported, or an empty string when the game has no node.
            var launchResult = !string.IsNullOrEmpty(launchErrorString)
                ? launchErrorString
                : game.GameNode?.GetMetaDataIdAndLauncherTag() ?? "";

            GameLauncherAnalytics.TrackLaunchGameEvent(playClickType, launchResult);
        }

        public async void NotifyGameListChanged()
        {
            await _gamesPipeClient.SendMessageToBg(GamesPipeEventStr.GAME_LIST_CHANGED, null).ConfigureAwait(false);
        }

        public async Task<bool> RefreshLocalGamesList()
        {
            // The returned bool is the pipe client's send result, not a confirmation that the list
            // was refreshed.
            return await _gamesPipeClient.SendMessageToBg(GamesPipeEventStr.REFRESH_GAME_LIST, null).ConfigureAwait(false);
        }

        public async Task<bool> RequestAppConfigRevert(App app)
        {
            return await _gamesPipeClient.SendMessageToBg(GamesPipeEventStr.CONFIG_REVERT_REQUEST, app).ConfigureAwait(false);
        }

        public async Task<bool> RefreshGooglePlayTopGamesList()
        {
            return await _gamesPipeClient.SendMessageToBg(GamesPipeEventStr.GOOGLE_PLAY_TOP_GAMES_INITIAL_REQUEST, null).ConfigureAwait(false);
        }

        public ObservableCollection<MyGame> GetGamesFromCustomAppsList(IReadOnlyCollection<App> apps)
        {
            return MyGamesUtils.GetMyGameListFromAppList(apps, MyGameFactory);
        }

        public void RegisterForEvents(GamesBGMessage callback)
        {
            _receiveMessage += callback;
        }

        public void UnRegisterForEvents(GamesBGMessage callback)
        {
            _receiveMessage -= callback;
        }

        /// <summary>
        /// Send errors are logged here and leave wasSent false, and the info line records the
        /// outcome in both cases.
        /// </summary>
        public async void UpdateApp(App app)
        {
            var wasSent = false;
            try {
                wasSent = await this._gamesPipeClient.SendMessageToBg(GamesPipeEventStr.UPDATE_APP, app).ConfigureAwait(false);
            } catch (Exception e) {
                this.LogError("Error in UpdateApp: " + e.Message);
            }
            this.LogInfo($"UpdateApp sent successfully: {wasSent}");
        }

        public async void UpdateApps(List<App> apps)
        {
            await _gamesPipeClient.SendMessageToBg(GamesPipeEventStr.UPDATE_APPS, apps).ConfigureAwait(false);
        }

        private void BGEventReceived(object msg)
        {
            // A payload of any type other than BasicBgRevMsg throws InvalidCastException from this
            // hard cast.
            var recvMsg = (BasicBgRevMsg) msg;
            SendMessageToForeground(recvMsg.FuncType, recvMsg.SendParameter);
        }

        private void GameBoostHandler(App app, bool isBoostAllEnabled)
        {
            // Boosting needs a non-null app, either a per-game boost flag or boost-all, and a
            // launcher other than the test-mode one.
            if (app != null && (app.IsGameBoosted || isBoostAllEnabled) && app.Launcher != Platform.STAR_WARS_THE_OLD_REPUBLIC_PREVIEW_TEST_MODE)
            {
                // Runs on the thread pool so LaunchGame returns without waiting out the optimizer
                // start-up polling.
                Task.Run(async () =>
                {
                    // Only an explicit false starts the optimizer. A null client makes the
                    // comparison false and skips both the launch and the polling. After a launch,
                    // the loop exits early once the server is found or gives up after COUNT_TIMES
                    // tries.
                    if(this._pipeBoosterClient?.IsServerExist() == false) {
                        SystemOptimizerLaunchHelper.Launch();
                        for (int i = 0; i < COUNT_TIMES; i++) {
                            await Task.Delay(DELAY_TIMES);
                            if (this._pipeBoosterClient?.IsServerExist() == true) {
                                break;
                            }
                        }
                    }
                    this.LogInfo($"{"Sending :: " + JsonConvert.SerializeObject(app)}");
                });
            }
        }

        private void SendMessageToForeground(string message, object parameter)
        {
            // Dispatcher.Invoke runs the callbacks on the UI thread and blocks the calling thread,
            // whether a pipe thread or LaunchGame, until they finish. It relies on
            // Application.Current being set.
            System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                _receiveMessage?.Invoke(message, parameter);
            }));
        }
    }
}
