/*
 * A view model for a prompt that offers to boost a game when a BoostNotificationEvent arrives
 * through the Prism event aggregator. Each event wraps the App in a MyGame. Unless that game was
 * declined earlier in this process or the don't-ask-again setting is on, the handler fills the
 * game name and message text. The Yes, No and Boost-all commands each send analytics and finish
 * through Close, which raises the static BoostNotificationClose event for the host. Yes can also
 * send a boost request over a named pipe, starting the optimizer helper first if no pipe server
 * answers.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.GameLauncher.Enums;
using IXVEVO.Omen.GameLauncher.Models;
using IXVEVO.Omen.GamesCommonLib.Events;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.Pipe;
using IXVEVO.Omen.SystemOptimizer;
using IXVEVO.Omen.SystemOptimizer.Utility;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace IXVEVO.Omen.GameLauncher.ViewModels
{
    public class BoostNotificationViewModel : BindableBase
    {
        #region Member Variables

        private readonly IEventAggregator _eventAggregator;
        private readonly IOmenCommandCenterRegistry _omenCommandCenterRegistry;
        /// <summary>
        /// The pipe name ends with the current process's session id, so the client targets the
        /// server for that session.
        /// </summary>
        private readonly PipeClient _pipeBoosterClient;
        private string _gameName = string.Empty;
        private string _fullNotificationText = string.Empty;
        /// <summary>
        /// Combined with DELAY_TIME, this gives up to 10 polls 1000 ms apart, about 10 seconds, for
        /// the launched server to appear.
        /// </summary>
        private const int RETRY_COUNT = 10;
        private const int DELAY_TIME = 1000;
        private const int GAME_NAME_TRUNCATE_LENGTH = 60;

        #endregion Member Variables

        #region Host Events
        /// <summary>
        /// Static, so every instance raises the same handlers that the host attaches.
        /// </summary>
        public static EventHandler? BoostNotificationClose { get; set; }
        public static EventHandler? BoostAllSelection { get; set; }
        #endregion Host Events

        #region Commands
        public DelegateCommand NoCommand { get; private set; }
        public DelegateCommand YesCommand { get; private set; }
        public DelegateCommand BoostAllGamesCommand { get; private set; }

        #endregion Commands

        #region MyGame class instance variables
        public MyGame? MyNotifiedGame { get; internal set; }
        #endregion MyGame class instance variables
        
        /// <summary>
        /// Static, so declined games stay skipped for the life of the process. Each notification
        /// builds a new MyGame, so a match depends on MyGame's equality.
        /// </summary>
        public static List<MyGame> GameBoostNotificationOptOutList { get; internal set; } = new List<MyGame>();
        

        #region Properties

        private string _notificationHeaderText;
        public string NotificationHeaderText
        {
            get
            {
                return _notificationHeaderText;
            }
            set
            {
                SetProperty(ref _notificationHeaderText, value);
            }
        }

        public string? GameName { get { return _gameName; } set { SetProperty(ref _gameName, value); } } 

        public string FullNotificationText {
            get { return _fullNotificationText; }
            set
            {
                SetProperty(ref _fullNotificationText, value);
            } 
        }

        private bool _isDontAskAgainChecked;
        /// <summary>
        /// The getter re-reads the registry setting on every access, so it reflects changes made
        /// elsewhere. The setter writes the setting first, then updates the field and raises the
        /// change.
        /// </summary>
        public bool IsDontAskAgainChecked {
            get
            {
                _omenCommandCenterRegistry.TryGetValueFromSettings(GameLauncherStatics.DontAskAgainBoost, out _isDontAskAgainChecked);
                return _isDontAskAgainChecked;
            }
            set
            {
                _omenCommandCenterRegistry.TrySetValueToSettings(GameLauncherStatics.DontAskAgainBoost, value);
                SetProperty(ref _isDontAskAgainChecked, value);
            }
        }
        private bool _isBoostAllEnabled;
        /// <summary>
        /// Like IsDontAskAgainChecked, it is read from and written to the registry settings on each
        /// access.
        /// </summary>
        internal bool IsBoostAllEnabled {
            get
            {
                _omenCommandCenterRegistry.TryGetValueFromSettings(GameLauncherStatics.BoostAll, out _isBoostAllEnabled);
                return _isBoostAllEnabled;
            }
            set
            {
                _isBoostAllEnabled = value;
                _omenCommandCenterRegistry.TrySetValueToSettings(GameLauncherStatics.BoostAll, _isBoostAllEnabled);
            } }
        #endregion Properties

        /// <summary>
        /// Throws on a null registry. The event subscription is made here, so one instance handles
        /// every boost notification.
        /// </summary>
        public BoostNotificationViewModel(IOmenCommandCenterRegistry omenCommandCenterRegistry)
        {
            this._omenCommandCenterRegistry = omenCommandCenterRegistry ?? throw new ArgumentNullException(nameof(omenCommandCenterRegistry));
            _eventAggregator = Mediator.EventAggregator;
            var pipename = "IXVEVO.Omen.SystemOptimizer.DesktopApp" + Process.GetCurrentProcess().SessionId;
            _pipeBoosterClient = new PipeClient(pipename, false);
            _eventAggregator.GetEvent<BoostNotificationEvent>().Subscribe(OnBoostNotificationEvent);
            NotificationHeaderText = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Reminder;
            NoCommand = new DelegateCommand(NoCommandExecute);
            YesCommand = new DelegateCommand(YesCommandExecute);
            BoostAllGamesCommand = new DelegateCommand(BoostAllGamesCommandExecute);
        }

        /// <summary>
        /// MyNotifiedGame is replaced before the opt-out checks, so even a suppressed notification
        /// changes which game the commands act on.
        /// </summary>
        private void OnBoostNotificationEvent(App app)
        {
            MyNotifiedGame = new MyGame()
            {
                GameNode = app,
            };
            if (GameBoostNotificationOptOutList.Contains(MyNotifiedGame) || IsDontAskAgainChecked)
                return;
            
            // boost game modal shown so sending telemetry.
            GameLauncherAnalytics.BoostNotificationScreenViewHit();
            // If the app or its friendly name is null, GameName becomes null and the formatted
            // text gets an empty name.
            GameName = MyNotifiedGame.GameNode?.FriendlyName?.TruncateWithEllipsis(GAME_NAME_TRUNCATE_LENGTH);
            FullNotificationText = string.Format(IXVEVO.Omen.Core.UI.Common.Properties.Resources.BoostNotification, GameName);
        }

        /// <summary>
        /// Boost all games command
        /// </summary>
        private void BoostAllGamesCommandExecute()
        {
            GameLauncherAnalytics.BoostNotificationBoostAllButtonClicked(GameName);
            // Persists boost-all to the registry before notifying the host through
            // BoostAllSelection.
            IsBoostAllEnabled = true;
            BoostAllSelection?.Invoke(this, EventArgs.Empty);
            Close();
        }

        /// <summary>
        /// Yes command
        /// </summary>
        private void YesCommandExecute()
        {
            GameLauncherAnalytics.BoostNotificationYesButtonClicked(GameName);

            // Relies on a notification having arrived, since MyNotifiedGame is set only in
            // OnBoostNotificationEvent.
            MyNotifiedGame.IsGameBoosterEnabled = true;

            BoostGame();
            Close();
        }

        /// <summary>
        /// No command.
        /// </summary>
        private void NoCommandExecute()
        {
            // Adds the game to the opt-out list so later notifications for the same game return
            // early.
            GameBoostNotificationOptOutList.Add(MyNotifiedGame);
            GameLauncherAnalytics.BoostNotificationNoButtonClicked(GameName);
            Close();
        }

        private void Close()
        {
            // Reports the backing field, which holds the value most recently read or set through
            // IsDontAskAgainChecked.
            GameLauncherAnalytics.BoostNotificationCheckBoxSelection(_isDontAskAgainChecked);
            BoostNotificationClose?.Invoke(this, EventArgs.Empty);
        }

        #region BoostNotification Command Methods
        
        /// <summary>
        /// Boost unoplifted games
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void BoostGame()
        {
            // Sends a request only if the game is already marked boosted or boost-all is on, and
            // otherwise does nothing. The work runs on the thread pool without being awaited, so
            // YesCommandExecute calls Close at once.
            if (MyNotifiedGame.GameNode.IsGameBoosted || IsBoostAllEnabled)
            {   
                Task.Run(async () =>
                {
                    // If the launch call returns false, the code goes on to send without waiting
                    // for the server.
                    if (_pipeBoosterClient?.IsServerExist() == false)
                    {
                        if (AppInstallUtility.LaunchSystemOptimizerHelper())
                        {
                            // Stops early once the server exists. For example, if it appears after
                            // 3 seconds, only three delays run.
                            for (int i = 0; i < RETRY_COUNT && _pipeBoosterClient?.IsServerExist() == false; ++i)
                            {
                                await Task.Delay(DELAY_TIME);
                            }

                            if (_pipeBoosterClient?.IsServerExist() == false)
                            {
                                OMENEventSource.Log.Info("BoostGame: System Optimizer launch failed.");
                                return;
                            }
                        }
                    }
                    // The request carries a two-string JSON array: the install path, or the
                    // executable path when that is null, followed by the process name to track.
                    var boostParamsList = new string[] { MyNotifiedGame.GameNode.AppInstallPath != null ? MyNotifiedGame.GameNode.AppInstallPath : MyNotifiedGame.GameNode.ExecutablePath, MyNotifiedGame.GameNode.ProcessNameToTrack };
                    OMENEventSource.Log.Info("GamesBGAdapter BoostGame sending :: AppInstallPath: " + (MyNotifiedGame.GameNode.AppInstallPath != null ? MyNotifiedGame.GameNode.AppInstallPath : "<null>") + ". ExecutablePath: "+ (MyNotifiedGame.GameNode.ExecutablePath != null ? MyNotifiedGame.GameNode.ExecutablePath : "<null>") + ". FriendlyName " + (MyNotifiedGame.GameNode.ProcessNameToTrack != null ? MyNotifiedGame.GameNode.ProcessNameToTrack : "<null>"));
                    var msgDetect = new PerseusRevMsg()
                    {
                        FuncType = (int)GenericRevMsgFunc.BoostUnOptimizedGames,
                        SendParameter = JsonConvert.SerializeObject(boostParamsList)
                    };
                    // If the client is null, a completed task is awaited instead of sending.
                    await (_pipeBoosterClient?.SendMsgAsync(msgDetect) ?? Task.CompletedTask);
                });
            }
        }
        #endregion BoostNotification Command Methods
    }
}
