/*
 * Bridges the launcher UI and background processes over named pipes. A server pipe receives
 * game-awareness messages and re-raises them on the UI dispatcher through a multicast callback.
 * Game-list commands go out through the games pipe client. Boost requests go through a per-session
 * client pipe, which first starts the helper and polls for its server when needed. Game lists are
 * read from the repository, mapped to MyGame items and flagged with HasReward from the held
 * rewards report. Callbacks registered through RegisterForEvents receive messages, and Dispose
 * stops the server and removes them.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.GameLauncher.Models;
using IXVEVO.Omen.GamesCommonLib.Pipe;
using IXVEVO.Omen.GamesCommonLib.Repository;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Event;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Notify;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using IXVEVO.Omen.GamesCommonLib.ManageGames;
using System.Collections.ObjectModel;
using IXVEVO.Omen.SystemOptimizer;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility;
using IXVEVO.Omen.GamesCommonLib.GameTime;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.GamesCommonLib.GameList.Interfaces;

namespace IXVEVO.Omen.GameLauncher
{
    public class GamesBGAdapter : IGamesBGAdapter, IDisposable
    {
        private readonly PipeServer _pipePostEventsServer;
        private readonly PipeClient _pipeBoosterClient;
        /// <summary>
        /// This is the multicast callback built by RegisterForEvents. It stays null until the first
        /// registration and is invoked only through the UI dispatcher.
        /// </summary>
        private GamesBGMessage _receiveMessage;
        private readonly IGamesRepository _appsDataRepository;
        private readonly IGamesPipeClient _gamesPipeClient;
        private readonly IGameLauncher _gameLauncher;

        /// <summary>
        /// Setting this property replaces the report that CheckRewards reads and that
        /// Notify360Rewards compares against.
        /// </summary>
        public Rewards360Report RewardsReport
        {
            get => _report;
            set => _report = value;
        }
        
        private Rewards360Report _report;

        // 10 times 1000ms
        private const int COUNT_TIMES = 10;
        private const int DELAY_TIMES = 1000;

        public delegate void GamesBGMessage(string message, object param);

        public GamesBGAdapter(IGamesRepository appsDataRepository, IGamesPipeClient gamesPipeClient, IGameLauncher gameLauncher)
        {
            _appsDataRepository = appsDataRepository;
            _gamesPipeClient = gamesPipeClient;
            _gameLauncher = gameLauncher;
            // The server starts listening inside the constructor, so messages can arrive as soon
            // as it returns.
            _pipePostEventsServer = new SecurePipeServer("IXVEVO.Omen.Background.GameAwarenessFg", BGEventReceived);
            _pipePostEventsServer.StartServer();
            // The session id makes the pipe name per session; for example, session 1 gives a name
            // ending in DesktopApp1.
            var number = Process.GetCurrentProcess().SessionId;
            var pipeName = $"IXVEVO.Omen.SystemOptimizer.DesktopApp{number}";
            _pipeBoosterClient = new PipeClientV3(pipeName);
        }

        public void Dispose()
        {
            // Passing the whole delegate removes every registered callback at once, together with
            // one rewards subscription.
            _pipePostEventsServer?.Dispose();
            UnRegisterForEvents(_receiveMessage);
        }

        public void LaunchGame(App app, PlayButtonEntryPointTypes playEntryPoint, GFNGameFlags isGFNGame, bool isBoostAllEnabled)
        {
            // The override cursor is saved so it can be restored once the synchronous launch call
            // returns.
            var cursor = Mouse.OverrideCursor;
            Mouse.SetCursor(Cursors.Wait);

            RewardsEventPipeUtility.SendEvent(RewardsSupportedEvents.GameLauncherLaunchGameEvent);
            var launched = _gameLauncher.LaunchGame(app, playEntryPoint, isGFNGame);

            Mouse.SetCursor(cursor);

            // Recording the last-used time and boosting happen only after a successful launch. The
            // time is stored in seconds since the Unix epoch, UTC.
            if (launched)
            {
                _appsDataRepository.UpdateLastUsedTime(app.ID, DateTimeUtil.GetCurrentSecondSinceEpochUtc());
              
                GameBoostHandler(app, isBoostAllEnabled);
            }
        }

        private void BGEventReceived(object msg)
        {
            // The direct cast throws if the pipe delivers any other message type.
            GameAwarenessBgRevMsg reMsg = (GameAwarenessBgRevMsg)msg;

            SendMessageToForeground(reMsg.FuncType, reMsg.SendParameter);
        }

        private void SendMessageToForeground(string message, object parameter)
        {
            // Invoke blocks the calling pipe thread until every callback has finished on the UI
            // thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                _receiveMessage?.Invoke(message, parameter);
            });
        }

        public void RegisterForEvents(GamesBGMessage callback)
        {
            // Each call adds another subscription, so N registrations deliver each accepted report
            // N times. Each UnRegisterForEvents call removes one.
            RewardsNotifyPipeManager.OnNotifyRewards360Report += Notify360Rewards; ;
            _receiveMessage += callback;
        }

        public void UnRegisterForEvents(GamesBGMessage callback)
        {
            _receiveMessage -= callback;
            RewardsNotifyPipeManager.OnNotifyRewards360Report -= Notify360Rewards;
        }

        private void Notify360Rewards(object sender, Rewards360Report e)
        {
            //avoid ui refresh if the games with challenges have not changed
            var isDataAvailable = _report.GamesThatHaveChallenges == null || !_report.GamesThatHaveChallenges.SequenceEqual(e.GamesThatHaveChallenges);
            
            // A report is accepted when the held report has no challenge name list, or when the
            // new names differ in content or order. For example, going from [A,B] to [B,A] counts
            // as a change.
            if (isDataAvailable)
            {
                _report = e;
                SendMessageToForeground(GamesPipeEventStr.REWARDS_REPORT, null);
            }            
        }

        public void RefreshRewardsData()
        {
            // This only requests a report; the result arrives later through Notify360Rewards.
            RewardsCommandPipeUtility.GetRewards360Report();
        }

        /// <summary>
        /// The pipe sends in these async void methods are not awaitable by callers, and callers
        /// never see their exceptions.
        /// </summary>
        public async void RefreshLocalGamesList()
        {
            RewardsCommandPipeUtility.GetRewards360Report();
            await _gamesPipeClient.SendMessageToBg(GamesPipeEventStr.REFRESH_GAME_LIST);
        }

        public async void NotifyGameListChanged()
        {
            await _gamesPipeClient.SendMessageToBg(GamesPipeEventStr.GAME_LIST_CHANGED);
        }

        public async void UpdateApp(App app)
        {
            await _gamesPipeClient.SendMessageToBg(GamesPipeEventStr.UPDATE_APP, app);
        }

        public async void UpdateApps(List<App> apps)
        {
            await _gamesPipeClient.SendMessageToBg(GamesPipeEventStr.UPDATE_APPS, apps);
        }

        public ObservableCollection<MyGame> GetFavoriteList()
        {
            // Favorites are filtered from the full list, so they already carry reward flags.
            return new ObservableCollection<MyGame>(GetGamesList().Where((game) => game.Favorite));
        }
               
        public bool HasGameMetadata()
        {
            // Returns true when at least one game has a non-empty MetadataId. A null list counts
            // as none.
            var index = -1;
            var allGames = _appsDataRepository.GetAllGames();
            if (allGames != null)
            {
                index = allGames.FindIndex(app => !string.IsNullOrEmpty(app.MetadataId));
            }

            return index != -1;
        }

        public ObservableCollection<MyGame> GetGamesList()
        {
            var myGame = Utilities.GetMyGameListFromAppList(_appsDataRepository.GetAllGames());
            // CheckRewards sets flags on the existing items in place.
            CheckRewards(ref myGame);
            return myGame;
        }

        public ObservableCollection<MyGame> GetAllApps()
        {
            var myGame = Utilities.GetMyGameListFromAppList(_appsDataRepository.GetAllOtherApps());
            CheckRewards(ref myGame);
            return myGame;
        }

        public async void AddNewApp(string appPath)
        {
            await _gamesPipeClient.SendMessageToBg(GamesPipeEventStr.ADD_NEW_APP, appPath);
        }

        public virtual async Task<System.Collections.ObjectModel.ObservableCollection<MyGame>> GetAwarenessGameList(bool enableLocalTime, bool last24, bool sortOnUsage, IGameTimeService gameTimeService)
        {
            // With local time enabled, the lists come synchronously from the game-time service and
            // the repository. Otherwise the asynchronous overloads are awaited.
            if (enableLocalTime)
            {
                if (last24)
                {
                    return Utilities.GetMyGameForAwarenessLast24(sortOnUsage, gameTimeService, _appsDataRepository);
                }

                return Utilities.GetMyGameForAwarenessLast7Days(sortOnUsage, gameTimeService, _appsDataRepository);
            }

            if (last24)
            {
                return await Utilities.GetMyGameForAwarenessLast24(sortOnUsage);
            }

            return await Utilities.GetMyGameForAwarenessLast7Days(sortOnUsage);
        }

        public void CheckRewards(ref System.Collections.ObjectModel.ObservableCollection<MyGame> list)
        {
            // For each challenge game id, every report name is lowercased and compared against the
            // items with that id. An item matches on an equal friendly name or on a substring of
            // its tracked process name. For example, name abc flags an item with id 5 and process
            // abc.exe when 5 is listed. This method only sets flags and never clears them.
            foreach (var challeneIds in _report.GameIdsThatHaveChallenges ?? Enumerable.Empty<int>())
            {
                var challeneIdslist = list.Where(i => i.GameNode.GameData?.GameId == challeneIds);
                foreach (var item in _report.GamesThatHaveChallenges ?? Enumerable.Empty<string>())
                {
                    var itemLower = item.ToLower();
                    foreach (var val1 in challeneIdslist.Where(i => i.GameNode.FriendlyName.ToLower() == itemLower ||
                                                                    (i.GameNode.ProcessNameToTrack != null && i.GameNode.ProcessNameToTrack.ToLower().Contains(itemLower))))
                    {
                        val1.HasReward = true;
                    }
                }
            }
        }
        private void GameBoostHandler(App app, bool isBoostAllEnabled)
        {
            // A boost happens only when the app is flagged as boosted or boost-all is on.
            if (app == null)
            {
                return;
            }
            if (!app.IsGameBoosted && !isBoostAllEnabled)
            {
                return;
            }
            // The boost runs off the UI thread, and nothing awaits the task.
            Task.Run(async () =>
            {
                // If the helper's server is absent, the helper is started and the server is polled
                // up to COUNT_TIMES; if it never appears, the boost is dropped. If the helper
                // fails to start, the send is still attempted.
                if (_pipeBoosterClient?.IsServerExist() == false)
                {     
                    if (AppInstallUtility.LaunchSystemOptimizerHelper())
                    {
                        for (int i = 0; _pipeBoosterClient?.IsServerExist() == false; i++)
                        {
                            if (i >= COUNT_TIMES)
                            {
                                return;
                            }
                            await Task.Delay(DELAY_TIMES);
                        }
                    }

                }

                // The install path is sent, or the executable path when the install path is null,
                // along with the tracked process name. Both go out as a two-element JSON array.
                var arrParameters = new string[] { app.AppInstallPath ?? app.ExecutablePath, app.ProcessNameToTrack };
                OMENEventSource.Log.Info($"GamesBGAdapter BoostGame sending :: AppInstallPath: {app.AppInstallPath ?? "<null>"}. ExecutablePath: {app.ExecutablePath ?? "<null>"}. FriendlyName {app.ProcessNameToTrack ?? "<null>"}");

                var revMsg = new PerseusRevMsg()
                {
                    FuncType = MessageType.BoostGame,
                    SendParameter = JsonConvert.SerializeObject(arrParameters)
                };

                await _pipeBoosterClient?.SendMsgAsync(revMsg);
            });
        }
        
    }
}
