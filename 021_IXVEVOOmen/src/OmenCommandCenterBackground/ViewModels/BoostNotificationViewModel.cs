/*
 * Shows a game-booster prompt when a launched game is reported through the event aggregator, and
 * hides it when the user answers or the game exits. The constructor subscribes
 * OnBoostNotificationEvent, which skips games on the shared opt-out list or when the persisted
 * "don't ask again" flag is set. Otherwise it stores the process name, hooks that process's exit,
 * fills the prompt text and publishes visibility events. The yes, boost-all and no commands each
 * log analytics and then end in Close, which publishes the matching hide events. Yes and boost-all
 * also update and boost the game first.
 */
using IXVEVO.Omen.Background.GameAwarenessBg;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents;
using IXVEVO.Omen.Core.Mqtt.Background.Enums;
using IXVEVO.Omen.Core.Mqtt.Background.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.GamesCommonLib.Events;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.Models;
using IXVEVO.Omen.GamesCommonLib.Repository;
using IXVEVO.Omen.GameLauncher;
using IXVEVO.Omen.GameLauncher.Models;
using IXVEVO.Omen.OmenCommandCenterBackground.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;

namespace IXVEVO.Omen.OmenCommandCenterBackground.ViewModels
{
    public class BoostNotificationViewModel : BindableBase
    {
        private readonly GameListManager _gameListManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IOmenCommandCenterRegistry _omenCommandCenterRegistry;
        /// <summary>
        /// Set for each shown notification and later handed to BoostHelper.BoostGame, so it must be
        /// filled before any boosting command runs.
        /// </summary>
        private string _processName;

        private const int GAME_NAME_TRUNCATE_LENGTH = 60;

        private ChangeBgVisibilityEvent ChangeBackgroundVisibilityEvent => _eventAggregator.GetEvent<ChangeBgVisibilityEvent>();
        private ChangeBoostNotificationBgVisibilityEvent ChangeBoosterNotificationVisibilityEvent => _eventAggregator.GetEvent<ChangeBoostNotificationBgVisibilityEvent>();
        /// <summary>
        /// Static, so one list is shared by every instance and lasts only while the process runs.
        /// Contains relies on MyGame's own equality to match a relaunched game.
        /// </summary>
        public static List<MyGame> GameBoostNotificationOptOutList { get; internal set; } = new List<MyGame>();

        ///<summary>
        /// Contains the captured node of game which has been launched.
        public MyGame MyNotifiedGame { get; internal set; }

        public DelegateCommand NoCommand { get; private set; }
        // Enable their GameBooster section
        public DelegateCommand YesCommand { get; private set; }

        #region Observable Properties

        private string _gameName = string.Empty;
        private string _fullNotificationText = string.Empty;

        private string _notificationHeaderText;
        public string NotificationHeaderText
        {
            get => _notificationHeaderText;
            set => SetProperty(ref _notificationHeaderText, value);
        }

        public string GameName
        {
            get => _gameName;
            set => SetProperty(ref _gameName, value);
        }

        public string FullNotificationText
        {
            get => _fullNotificationText;
            set => SetProperty(ref _fullNotificationText, value);
        }
        public DelegateCommand BoostAllGamesCommand { get; private set; }

        private bool _isDontAskAgainChecked;
        public bool IsDontAskAgainChecked
        {
            get
            {
                // Each read reloads the flag from the registry into the backing field, so the
                // getter reflects the persisted setting rather than a cached value.
                _omenCommandCenterRegistry.TryGetValueFromSettings(GameLauncherStatics.DontAskAgainBoost, out _isDontAskAgainChecked);
                return _isDontAskAgainChecked;
            }
            set
            {
                // The value is persisted before SetProperty raises the change notification.
                _omenCommandCenterRegistry.TrySetValueToSettings(GameLauncherStatics.DontAskAgainBoost, value);
                SetProperty(ref _isDontAskAgainChecked, value);
            }
        }

        private bool _isBoostAllEnabled;
        internal bool IsBoostAllEnabled
        {
            get
            {
                _omenCommandCenterRegistry.TryGetValueFromSettings(GameLauncherStatics.BoostAll, out _isBoostAllEnabled);
                return _isBoostAllEnabled;
            }
            set
            {
                // Unlike IsDontAskAgainChecked, this setter raises no PropertyChanged; it only
                // caches the value and persists it.
                _isBoostAllEnabled = value;
                _omenCommandCenterRegistry.TrySetValueToSettings(GameLauncherStatics.BoostAll, _isBoostAllEnabled);
            }
        }

        private Visibility _notificationVisibility;
        public Visibility NotificationVisibility
        {
            get { return _notificationVisibility; }
            private set { SetProperty(ref _notificationVisibility, value); }
        }

        #endregion

        /// <summary>
        /// Wires the default registry, the shared Mediator aggregator and the feature toggle
        /// singleton; the internal overload lets these be injected instead.
        /// </summary>
        public BoostNotificationViewModel() : this(new OmenCommandCenterRegistry(), Mediator.EventAggregator, FeatureToggle.Instance)
        { }

        internal BoostNotificationViewModel(IOmenCommandCenterRegistry omenCommandCenterRegistry,
                                            IEventAggregator eventAggregator,
                                            IFeatureToggle featureToggle)
        {
            _omenCommandCenterRegistry = omenCommandCenterRegistry ?? throw new ArgumentNullException(nameof(omenCommandCenterRegistry));

            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            _gameListManager = new GameListManager(new GamesLiteRepository(), featureToggle);
            _eventAggregator.GetEvent<BackgroundBoostNotificationEvent>().Subscribe(OnBoostNotificationEvent);
            NotificationHeaderText = Resources.OGHBooster;

            NoCommand = new DelegateCommand(NoCommandExecute);
            YesCommand = new DelegateCommand(YesCommandExecute);
            BoostAllGamesCommand = new DelegateCommand(BoostAllGamesCommandExecute);
        }

        private void TrackGameClosed(string processName)
        {
            try
            {
                // Every running process with this name gets a handler, so the first one to exit
                // closes the prompt. EnableRaisingEvents must be true or Exited never fires. A
                // failure is only logged, and the prompt is still shown.
                var processesById = Process.GetProcessesByName(processName);
                foreach (var process in processesById)
                {
                    process.EnableRaisingEvents = true;
                    process.Exited += HandleGameClosed;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("TrackGameClosed: Exception: " + ex.Message);
            }
        }

        internal void HandleGameClosed(object sender, EventArgs e)
        {
            if (sender is Process process)
            {
                // Only the process that exited is unhooked; others with the same name keep their
                // handlers and would call Close again.
                process.Exited -= HandleGameClosed;
                Close();
            }
        }

        private void OnBoostNotificationEvent(BackgroundBoostNotificationEventParameters eventParameters)
        {
            // The game is captured before the opt-out check, so a suppressed notification still
            // replaces the previously captured game.
            MyNotifiedGame = new MyGame() { GameNode = eventParameters.App };

            // check if the game should NOT be displayed in the GameBooster notification prompt
            // if either the notification wash suppressed for this game or the user chooses not to see all future prompts
            if (GameBoostNotificationOptOutList.Contains(MyNotifiedGame) || IsDontAskAgainChecked)
            {
                return;
            }

            _processName = eventParameters.ProcessName;
            TrackGameClosed(_processName);
            GamesAnalytics.BoostNotificationScreenViewHit();
            // Becomes null when the node or its friendly name is null; names longer than 60
            // characters are cut with an ellipsis.
            GameName = MyNotifiedGame.GameNode?.FriendlyName?.TruncateWithEllipsis(GAME_NAME_TRUNCATE_LENGTH);
            FullNotificationText = string.Format(Resources.BoostNotification, GameName);
            NotificationVisibility = Visibility.Visible;
            ChangeBoosterNotificationVisibilityEvent.Publish(true);
            // Both events are published so the background host shows the booster notification,
            // mirroring the two hide events in Close.
            ChangeBackgroundVisibilityEvent.Publish(new ChangeBgVisibilityEventArgs(true, BgVisibilityChangedControls.BoosterNotification));
        }

        private void BoostAllGamesCommandExecute()
        {
            GamesAnalytics.BoostNotificationBoostAllButtonClicked(GameName);
            // Persisted to the registry under BoostAll before this game is boosted.
            IsBoostAllEnabled = true;
            BoostGameAndClose();
        }

        private void YesCommandExecute()
        {
            GamesAnalytics.BoostNotificationYesButtonClicked(GameName);
            // Only this game is flagged, and the flag is set before the node is passed to
            // UpdateApp.
            MyNotifiedGame.IsGameBoosterEnabled = true;
            BoostGameAndClose();
        }

        private void NoCommandExecute()
        {
            GamesAnalytics.BoostNotificationNoButtonClicked(GameName);
            // Adding the game makes later notifications for an equal MyGame return early, but only
            // until the process restarts.
            GameBoostNotificationOptOutList.Add(MyNotifiedGame);
            SendAnalyticsAndClose();
        }

        private void BoostGameAndClose()
        {
            // The game list is updated before BoostGame runs, then the prompt closes.
            _gameListManager.UpdateApp(MyNotifiedGame.GameNode);
            BoostHelper.BoostGame(MyNotifiedGame.GameNode, _processName);
            SendAnalyticsAndClose();
        }

        private void SendAnalyticsAndClose()
        {
            // Sends the backing field, which holds the last value read from or written through
            // IsDontAskAgainChecked, not a fresh registry read.
            GamesAnalytics.BoostNotificationCheckBoxSelection(_isDontAskAgainChecked);
            Close();
        }

        private void Close()
        {
            // Hidden rather than Collapsed, so the control keeps its layout space while not drawn.
            NotificationVisibility = Visibility.Hidden;
            ChangeBoosterNotificationVisibilityEvent.Publish(false);
            ChangeBackgroundVisibilityEvent.Publish(new ChangeBgVisibilityEventArgs(false, BgVisibilityChangedControls.None));
        }
    }
}
