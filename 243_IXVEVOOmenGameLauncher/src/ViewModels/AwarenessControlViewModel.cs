/*
 * A Prism view model for the game-time tracking panel. It fetches played games from the background
 * adapter, filtered to the last 24 hours or 7 days and sorted by time spent or recency, and sets
 * visibility flags for the list, empty state, loader, weekly insight arrows and tracking-off
 * confirmation popup. Loading registers for background pipe messages, copies the enabled state
 * from the awareness store and refreshes; unloading unregisters and clears the list. Each filter
 * or sort command sends analytics, sets its flag, then refreshes. Toggle changes pass through
 * AwarenessExecute and the popup commands, and end in HandleToggleChange, which writes the state
 * back to the store.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.GamesCommonLib.GameTime;
using IXVEVO.Omen.GameLauncher.Bases;
using IXVEVO.Omen.GameLauncher.Models;
using IXVEVO.Omen.GamesCommonLib.Pipe;
using IXVEVO.Omen.GameLauncher.Enums;
using OmenGAAnalyticsSDK.Enums;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.GameLauncher.ViewModels
{
    public class AwarenessControlViewModel : BindableBase
    {
        #region Member variables
        private long _startTimeSeconds = 0;

        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IGameAwarenessStore _awarenessStore;
        private readonly IGamesBGAdapter _gamesBGInterface;
        private readonly IGameTimeService _gameTimeLogic;
        private readonly IOCCCommonStore _commonStore;

        /// <summary>
        /// True means sort by time spent (TimeSpentExecute) and false means by recency
        /// (RecentExecute). It is passed straight to GetAwarenessGameList on each refresh.
        /// </summary>
        private bool _sortOnUsage = true;
        public virtual bool SortOnUsage
        {
            get
            {
                return _sortOnUsage;
            }
            set
            {
                SetProperty(ref _sortOnUsage, value);
            }
        }
        /// <summary>
        /// True selects the 24-hour window and false the 7-day window. Like SortOnUsage, it must be
        /// set before RefreshExecuteAsync runs, because the refresh reads it.
        /// </summary>
        private bool _useLast24 = true;
        public virtual bool UseLast24
        {
            get
            {
                return _useLast24;
            }
            set
            {
                SetProperty(ref _useLast24, value);
            }
        }
        /// <summary>
        /// Each refresh replaces this collection with the one returned by the adapter, so bindings
        /// see a property change rather than item changes. UnloadedExecute clears whichever
        /// instance is current.
        /// </summary>
        private ObservableCollection<MyGame> _myGameList = new ObservableCollection<MyGame>();
        public virtual ObservableCollection<MyGame> MyGameList
        {
            get { return _myGameList; }
            set { SetProperty(ref _myGameList, value); }
        }
        private Visibility _emptyVisibility = Visibility.Hidden;
        public virtual Visibility EmptyVisibility
        {

            get
            {
                return _emptyVisibility;
            }
            set { SetProperty(ref _emptyVisibility, value); }
        }

        /// <summary>
        /// UpVisibility and DownVisibility are set as an opposite pair in SetupPercentView, so only
        /// one arrow shows at a time.
        /// </summary>
        private Visibility _upVisibility = Visibility.Visible;
        public virtual Visibility UpVisibility
        {

            get
            {
                return _upVisibility;
            }
            set { SetProperty(ref _upVisibility, value); }
        }

        private Visibility _downVisibility = Visibility.Collapsed;
        public virtual Visibility DownVisibility
        {

            get
            {
                return _downVisibility;
            }
            set { SetProperty(ref _downVisibility, value); }
        }

        private Visibility _insightVisibility = Visibility.Hidden;
        public virtual Visibility InsightVisibility
        {

            get
            {
                return _insightVisibility;
            }
            set { SetProperty(ref _insightVisibility, value); }
        }

        private Visibility _resumeVisibility = Visibility.Hidden;
        public virtual Visibility ResumeVisibility
        {

            get
            {
                return _resumeVisibility;
            }
            set { SetProperty(ref _resumeVisibility, value); }
        }

        /// <summary>
        /// Shown by AwarenessExecute while the slider moves, and hidden again by CancelExecute or
        /// TrackingOffExecute.
        /// </summary>
        private Visibility _confirmVisibility = Visibility.Hidden;
        public Visibility ConfirmVisibility
        {
            get
            {
                return _confirmVisibility;
            }
            set { SetProperty(ref _confirmVisibility, value); }
        }

        /// <summary>
        /// Holds the whole-number magnitude with a percent sign. For example, -12.6 becomes "13%"
        /// with the down arrow.
        /// </summary>
        private string _percentageChanged = string.Empty;
        public virtual string PercentageChanged
        {
            get
            {
                return _percentageChanged;
            }
            set { SetProperty(ref _percentageChanged, value); }
        }

        /// <summary>
        /// This is the toggle's bound state. It reaches the awareness store only through
        /// HandleToggleChange, so CancelExecute can reset it without persisting anything.
        /// </summary>
        private bool _isAwarenessOn = true;
        public virtual bool IsAwarenessOn
        {

            get
            {
                return _isAwarenessOn;
            }
            set { SetProperty(ref _isAwarenessOn, value); }
        }
        private Visibility _emptyInsightVisibility = Visibility.Visible;
        public virtual Visibility EmptyInsightVisibility
        {

            get
            {
                return _emptyInsightVisibility;
            }
            set { SetProperty(ref _emptyInsightVisibility, value); }
        }
        private Visibility _myGamesVisibility = Visibility.Visible;
        public virtual Visibility MyGamesVisibility
        {

            get
            {
                return _myGamesVisibility;
            }
            set { SetProperty(ref _myGamesVisibility, value); }
        }

        /// <summary>
        /// Shown only when the fetched list is empty and the store reports tracking disabled.
        /// </summary>
        private Visibility _gameTimeOffMessageVisibility = Visibility.Visible;
        public virtual Visibility GameTimeOffMessageVisibility
        {

            get
            {
                return _gameTimeOffMessageVisibility;
            }
            set { SetProperty(ref _gameTimeOffMessageVisibility, value); }
        }

        private Visibility _loaderVisibility = Visibility.Hidden;
        public virtual Visibility LoaderVisibility
        {

            get
            {
                return _loaderVisibility;
            }
            set { SetProperty(ref _loaderVisibility, value); }
        }

        #endregion

        #region commands
        public DelegateCommand LoadedCommand { set; get; }
        public DelegateCommand UnloadedCommand { set; get; }
        public DelegateCommand Last24Command { set; get; }
        public DelegateCommand Last7Command { set; get; }
        public DelegateCommand TimeSpentCommand { set; get; }
        public DelegateCommand RecentCommand { set; get; }
        public DelegateCommand RefreshCommand { get; set; }
        public DelegateCommand TrackingOffCommand { get; set; }
        public DelegateCommand CancelTrackingOffCommand { get; set; }
        public DelegateCommand<System.Windows.RoutedPropertyChangedEventArgs<double>> AwarenessCommand { get; set; }
        #endregion

        /// <summary>
        /// Both events start with an empty delegate, so SetupPercentView can raise them without a
        /// null check.
        /// </summary>
        public event EventHandler StartDownArrowAnimation = delegate { };

        public event EventHandler StartUpArrowAnimation = delegate { };


        /// <summary>
        /// With setupEvents false, _eventAggregator stays null. The store must be non-null because
        /// AwarenessStartTime is read here. Background-message registration is left to
        /// LoadedExecuteAsync.
        /// </summary>
        public AwarenessControlViewModel(IRegionManager regionManager, IGameAwarenessStore store, IGamesBGAdapter gamesBGInterface, IGameTimeService gameTimeLogic, IOCCCommonStore commonStore, bool setupEvents = true)
        {
            _regionManager = regionManager;

            if (setupEvents)
            {
                _eventAggregator = Mediator.EventAggregator;
            }

            this._gamesBGInterface = gamesBGInterface;
            this._awarenessStore = store;

            _startTimeSeconds = _awarenessStore.AwarenessStartTime;
            this._gameTimeLogic = gameTimeLogic;

            if (_startTimeSeconds != 0)
            {
                DateTimeUtil.TransformTimeStamp(_startTimeSeconds);
            }

            LoadedCommand = new DelegateCommand(LoadedExecuteAsync);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            Last24Command = new DelegateCommand(Last24Excute);
            Last7Command = new DelegateCommand(Last7Execute);
            TimeSpentCommand = new DelegateCommand(TimeSpentExecute);
            RecentCommand = new DelegateCommand(RecentExecute);
            RefreshCommand = new DelegateCommand(RefreshExecuteAsync);
            TrackingOffCommand = new DelegateCommand(TrackingOffExecute);
            CancelTrackingOffCommand = new DelegateCommand(CancelExecute);
            AwarenessCommand = new DelegateCommand<System.Windows.RoutedPropertyChangedEventArgs<double>>(AwarenessExecute);
            this._commonStore = commonStore;
        }

        /// <summary>
        /// When true, the next non-1 slider value skips the confirmation popup once, and the flag
        /// is then reset.
        /// </summary>
        private bool _skipConfirm = false;
        // Tis executes when the toggle is flicked
        private bool _offCancelled = false;
        /// <summary>
        /// Any NewValue other than 1 counts as slider movement and raises the confirmation popup. A
        /// value of exactly 1 counts as the click and applies the current IsAwarenessOn to the
        /// store. After a popup cancel, _offCancelled makes that one click-value event skip
        /// HandleToggleChange, and the flag is then cleared.
        /// </summary>
        private void AwarenessExecute(System.Windows.RoutedPropertyChangedEventArgs<double> sa)
        {
            // These  are not glicks but move to make the circle bigger
            if (sa.NewValue != 1)
            {
                if (!this._skipConfirm)
                {
                    this.ConfirmVisibility = Visibility.Visible;
                }
                _skipConfirm = false;
                return;
            }

            // A toggle click 
            else
            {
                // revert or change the value of the slider and visibility and handle popup cancel logic 
                if (_offCancelled == false)
                {
                    HandleToggleChange(IsAwarenessOn);
                }
                _offCancelled = false;
            }

        }

        /// <summary>
        /// Only GAME_TIME_UPDATED triggers a refresh, and other messages are ignored.
        /// </summary>
        private void ReceiveBgMessage(string message, object param)
        {
            if (message.Equals(GamesPipeEventStr.GAME_TIME_UPDATED))
            {
                RefreshExecuteAsync();
            }
        }

        /// <summary>
        /// Forces the toggle back on without writing to the store. It sets _offCancelled so the
        /// following click-value event in AwarenessExecute does not re-apply the toggle.
        /// </summary>
        private void CancelExecute()
        {
            _offCancelled = true;
            this.ConfirmVisibility = Visibility.Hidden;
            IsAwarenessOn = true;
        }
        /// <summary>
        /// The confirmed switch-off persists false through HandleToggleChange, which hides the
        /// insight and shows the resume message.
        /// </summary>
        private void TrackingOffExecute()
        {
            IsAwarenessOn = false;
            this.ConfirmVisibility = Visibility.Hidden;
            HandleToggleChange(IsAwarenessOn);


        }

        /// <summary>
        /// async void, so callers cannot await it or observe its failures. When tracking is
        /// disabled, it calls HandleToggleChange(false), which does not refresh again, so the two
        /// methods never loop.
        /// </summary>
        internal virtual async void RefreshExecuteAsync()
        {
            var awarenessState = this._awarenessStore.IsGameAwarenessEnabled;
            if (awarenessState == true)
            {
                LoaderVisibility = Visibility.Visible;
                // Uses the current local-game-time setting, time window and sort flags.
                var games = await _gamesBGInterface.GetAwarenessGameList(_awarenessStore.EnableLocalGameTime, UseLast24, SortOnUsage, this._gameTimeLogic);
                // Applies the result on the UI dispatcher. Awaiting the operation means the loader
                // is hidden only after the helper has run.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    RefreshExecuteAsyncHelper(games);
                }));
                LoaderVisibility = Visibility.Hidden;
            }
            else
            {
                this.IsAwarenessOn = awarenessState;
                HandleToggleChange(awarenessState);
            }

        }
        /// <summary>
        /// For an empty list, the store is read again to decide whether the tracking-off message
        /// replaces the plain empty state. Insight is refreshed on every call, whether or not the
        /// list is empty.
        /// </summary>
        internal void RefreshExecuteAsyncHelper(ObservableCollection<MyGame> games)
        {


            MyGameList = games;
            if (MyGameList.Count == 0)
            {
                EmptyVisibility = Visibility.Visible;
                MyGamesVisibility = Visibility.Hidden;
                if (this._awarenessStore.IsGameAwarenessEnabled)
                {
                    GameTimeOffMessageVisibility = Visibility.Hidden;
                }
                else
                {
                    GameTimeOffMessageVisibility = Visibility.Visible;
                }
            }
            else
            {
                EmptyVisibility = Visibility.Collapsed;
                MyGamesVisibility = Visibility.Visible;
                GameTimeOffMessageVisibility = Visibility.Hidden;
            }
            GetInsight();
        }
        private void RecentExecute()
        {
            // The analytics task is not awaited, so the refresh starts without waiting for it.
            GameLauncherAnalytics.MyGamesGameTimeTabView(GameLauncherStatics.MyGamesRecent).ConfigureAwait(false);
            SortOnUsage = false;
            RefreshExecuteAsync();
        }

        private void TimeSpentExecute()
        {
            GameLauncherAnalytics.MyGamesGameTimeTabView(GameLauncherStatics.MyGamesTimeSpent).ConfigureAwait(false);
            SortOnUsage = true;
            RefreshExecuteAsync();
        }

        private void Last7Execute()
        {
            GameLauncherAnalytics.MyGamesGameTimeTabView(GameLauncherStatics.MyGamesLast7Days).ConfigureAwait(false);
            UseLast24 = false;
            RefreshExecuteAsync();
        }

        private void Last24Excute()
        {
            GameLauncherAnalytics.MyGamesGameTimeTabView(GameLauncherStatics.MyGamesLast24Hours).ConfigureAwait(false);
            UseLast24 = true;
            RefreshExecuteAsync();
        }

        /// <summary>
        /// Undoes the registration made in LoadedExecuteAsync.
        /// </summary>
        private void UnloadedExecute()
        {

            _gamesBGInterface.UnRegisterForEvents(ReceiveBgMessage);
            MyGameList?.Clear();
        }

        /// <summary>
        /// The call goes to whichever SetUpInsight overload matches the return type of
        /// GetWeeklyInsight.
        /// </summary>
        internal virtual void GetInsight()
        {
            OMENEventSource.Log.Info("Getting insight from DB");
            SetUpInsight(_gameTimeLogic.GetWeeklyInsight());
        }

        /// <summary>
        /// A null or non-numeric string shows the empty-insight state. For example, "-12.4" parses,
        /// so it shows the down arrow and "12%".
        /// </summary>
        internal void SetUpInsight(string? changeString)
        {
            if (double.TryParse(changeString, out double changePercent))
            {
                SetupPercentView(changePercent);
                return;
            }

            EmptyInsightVisibility = Visibility.Visible;
            InsightVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// A null value means no weekly comparison is available, so the empty-insight state is
        /// shown.
        /// </summary>
        internal void SetUpInsight(int? percentChange)
        {
            if (!percentChange.HasValue)
            {
                OMENEventSource.Log.Info("SetUpInsight percentChange is Null");
                EmptyInsightVisibility = Visibility.Visible;
                InsightVisibility = Visibility.Hidden;
            }
            else
            {
                SetupPercentView(percentChange.Value);
            }
        }

        /// <summary>
        /// Zero counts as an increase: 0 shows "0%" with the up arrow. The matching animation event
        /// is raised on every call.
        /// </summary>
        internal void SetupPercentView(double changePercent)
        {
            OMENEventSource.Log.Info("SetupPercentView");
            EmptyInsightVisibility = Visibility.Hidden;
            InsightVisibility = Visibility.Visible;
            if (changePercent >= 0)
            {
                OMENEventSource.Log.Info("SetupPercentView Positive percent");
                PercentageChanged = $"{changePercent:F0}%";
                UpVisibility = Visibility.Visible;
                DownVisibility = Visibility.Collapsed;
                StartUpArrowAnimation(this, EventArgs.Empty);
            }
            else
            {
                OMENEventSource.Log.Info("SetupPercentView Negative percent");
                PercentageChanged = $"{Math.Abs(changePercent):F0}%";
                UpVisibility = Visibility.Collapsed;
                DownVisibility = Visibility.Visible;
                StartDownArrowAnimation(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// The order matters: register for updates, sync the toggle from the store, then refresh,
        /// which itself branches on the store's enabled flag.
        /// </summary>
        private void LoadedExecuteAsync()
        {
            GameLauncherAnalytics.MyGamesClickGameTimeTab().ConfigureAwait(false);
            _gamesBGInterface.RegisterForEvents(ReceiveBgMessage);
            IsAwarenessOn = this._awarenessStore.IsGameAwarenessEnabled;

            RefreshExecuteAsync();
        }

        /// <summary>
        /// To be called when the toggle is switched
        /// </summary>
        internal void HandleToggleChange(bool track)
        {
            //Adds/ Removes from tracking
            _awarenessStore.IsGameAwarenessEnabled = track;
            
            // Switching on calls refresh, which reads the flag just written and so fetches the
            // list. Switching off leaves the current list in place but hides the insight and shows
            // the resume message. Analytics is sent in both cases.
            if (track)
            {
                ResumeVisibility = Visibility.Hidden;
                RefreshExecuteAsync();
            }
            else
            {
                InsightVisibility = Visibility.Hidden;
                ResumeVisibility = Visibility.Visible;
            }
            GameLauncherAnalytics.MyGamesToggleTrackGameTime(track).ConfigureAwait(false);
        }
    }
}
