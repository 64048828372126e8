/*
 * Drives a game-boost prompt. When the view loads it subscribes to BoostNotificationEvent, and
 * each event wraps the received App in a new MyGame. The prompt text is filled in unless that game
 * is in a process-wide opt-out list or the stored "don't ask again" setting is on. Yes asks for a
 * boost, No opts the game out, and Boost all turns on a stored setting. Each choice ends in Close,
 * which records the checkbox state and raises the static close event. MyNotifiedGame must be set,
 * by an event or the internal setter, before any command runs.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.SystemOptimizer;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.UI.Common.Events;


namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels
{
    public class BoostNotificationViewModel : BindableBase
    {
        /// <summary>
        /// Static, so every instance shares it and it lasts for the life of the process; it is
        /// never saved. Contains relies on whatever equality MyGame defines, because each event
        /// builds a new MyGame object.
        /// </summary>
        private static List<MyGame> s_gameBoostNotificationOptOutList = new List<MyGame>();

        /// <summary>
        /// The retry loop in BoostGame waits DELAY_TIME ms between checks, so it waits about 10 ×
        /// 1000 ms = 10 seconds for the optimizer pipe server to appear.
        /// </summary>
        private const int DELAY_TIME = 1000;
        private const int GAME_NAME_TRUNCATE_LENGTH = 60;
        private const int RETRY_COUNT = 10;

        private readonly IEventAggregator _eventAggregator;
        private readonly IOmenCommandCenterSettingsProvider _omenCommandCenterSettingsProvider;
        private readonly PipeClient _pipeBoosterClient;

        private bool _isDontAskAgainChecked;
        private string _notificationHeaderText;

        private string _fullNotificationText = string.Empty;
        private string _gameName = string.Empty;

        public BoostNotificationViewModel(IOmenCommandCenterSettingsProvider omenCommandCenterRegistry, IMyGameFactory myGameFactory, IBoostService boostService)
        {
            _omenCommandCenterSettingsProvider = omenCommandCenterRegistry ?? throw new ArgumentNullException("omenCommandCenterRegistry");
            MyGameFactory = myGameFactory;
            BoostService = boostService;
            _eventAggregator = Mediator.EventAggregator;

            // The session id is appended so each Windows session gets its own pipe name; session 1
            // gives "IXVEVO.Omen.SystemOptimizer.DesktopApp1".
            var eventMsg = string.Concat("IXVEVO.Omen.SystemOptimizer.DesktopApp", Process.GetCurrentProcess().SessionId);
            _pipeBoosterClient = new PipeClient(eventMsg);

            NotificationHeaderText = Resources.Reminder;
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            NoCommand = new DelegateCommand(NoCommandExecute);
            YesCommand = new DelegateCommand(YesCommandExecute);
            BoostAllGamesCommand = new DelegateCommand(BoostAllGamesCommandExecute);
        }

        /// <summary>
        /// Static events: a subscriber hears these from every instance, and the view model itself
        /// is passed as sender.
        /// </summary>
        public static EventHandler BoostAllSelection { get; set; }

        public static EventHandler BoostNotificationClose { get; set; }

        public DelegateCommand BoostAllGamesCommand { get; private set; }

        public string FullNotificationText
        {
            get { return _fullNotificationText; }
            set
            {
                SetProperty(ref _fullNotificationText, value);
            }
        }

        public string GameName
        {
            get { return _gameName; }
            set
            {
                SetProperty(ref _gameName, value);
            }
        }

        /// <summary>
        /// The getter reads the stored setting again on every access and refreshes the field. Close
        /// reads the field directly, so it reports the value from the last get or set.
        /// </summary>
        public bool IsDontAskAgainChecked
        {
            get
            {
                _isDontAskAgainChecked = _omenCommandCenterSettingsProvider.GetBooleanValue(GameLauncherStatics.DontAskAgainBoost, false);
                return _isDontAskAgainChecked;
            }
            set
            {
                _omenCommandCenterSettingsProvider.SetBooleanValue(GameLauncherStatics.DontAskAgainBoost, value);
                SetProperty(ref _isDontAskAgainChecked, value);
            }
        }

        public MyGame MyNotifiedGame { get; internal set; }

        public DelegateCommand NoCommand { get; private set; }

        public string NotificationHeaderText
        {
            get { return _notificationHeaderText; }
            set
            {
                SetProperty(ref _notificationHeaderText, value);
            }
        }

        public DelegateCommand YesCommand { get; private set; }

        private IMyGameFactory MyGameFactory { get; }

        private IBoostService BoostService { get; }

        public DelegateCommand LoadedCommand { get; }

        public DelegateCommand UnloadedCommand { get; }

        /// <summary>
        /// Not cached: each read and write goes straight through BoostService.
        /// </summary>
        internal bool IsBoostAllEnabled
        {
            get
            {
                return BoostService.GetOrCreateBoostAllRegistryKeyValue();
            }
            set
            {
                BoostService.SetBoostAllRegistryKeyValue(value);
            }
        }

        public static List<MyGame> GameBoostNotificationOptOutList
        {
            get
            {
                return s_gameBoostNotificationOptOutList;
            }
            internal set
            {
                s_gameBoostNotificationOptOutList = value;
            }
        }

        /// <summary>
        /// Reading IsDontAskAgainChecked here reads the stored setting. If the game is skipped,
        /// GameName and FullNotificationText keep their earlier values.
        /// </summary>
        private void OnBoostNotificationEvent(App app)
        {
            MyNotifiedGame = MyGameFactory.CreateMyGame();
            MyNotifiedGame.GameNode = app;
            if (GameBoostNotificationOptOutList.Contains(MyNotifiedGame) || IsDontAskAgainChecked)
            {
                this.LogInfo($"Not notifying user of boosting for the game: {MyNotifiedGame.GameNode?.FriendlyName}");
            }
            else
            {
                GameLauncherAnalytics.BoostNotificationScreenViewHit();
                // Names longer than 60 characters are shortened by TruncateWithEllipsis. A null
                // node or name gives a null GameName, which string.Format inserts as an empty
                // string.
                GameName = MyNotifiedGame.GameNode?.FriendlyName?.TruncateWithEllipsis(GAME_NAME_TRUNCATE_LENGTH);
                FullNotificationText = string.Format(Resources.BoostNotification, GameName);
            }
        }

        private void BoostAllGamesCommandExecute()
        {
            GameLauncherAnalytics.BoostNotificationBoostAllButtonClicked(MyNotifiedGame.GameNode?.GetMetaDataId());
            // The setting is stored before BoostAllSelection is raised, so handlers already see it
            // as enabled.
            IsBoostAllEnabled = true;
            BoostAllSelection?.Invoke(this, EventArgs.Empty);
            Close();
        }

        private void BoostGame()
        {
            //if game node is boosted or boost all is enabled then
            if (MyNotifiedGame.GameNode.IsGameBoosted || IsBoostAllEnabled)
            {
                Task.Run(async () =>
                {
                    // If System Optimizer is not started then start it
                    if (!_pipeBoosterClient.IsServerExist())
                    {
                        SystemOptimizerLaunchHelper.Launch();

                        // Trace: i = 0 checks the server; each miss with i < 10 waits one second.
                        // After ten misses i reaches 10, the failure is logged, and nothing is
                        // sent.
                        for (int i = 0; !_pipeBoosterClient.IsServerExist(); i++)
                        {
                            if (i >= RETRY_COUNT)
                            {
                                this.LogInfo("System Optimizer launch failed.");
                                return;
                            }

                            await Task.Delay(DELAY_TIME);
                        }
                    }

                    // The whole game node is serialized to JSON and sent as the message parameter.
                    var param = JsonConvert.SerializeObject(MyNotifiedGame.GameNode);
                    this.LogInfo($"Sending param :: {param}");
                    var msg = new PerseusRevMsg
                    {
                        FuncType = 6,
                        SendParameter = param
                    };

                    //Send the game node to the booster
                    var pipeboosterChild = new PipeClientV3(string.Concat("IXVEVO.Omen.SystemOptimizer.BG", Process.GetCurrentProcess().SessionId));
                    // This uses a different pipe, the "BG" one, from the one polled above. Its
                    // server is checked separately, and the message is only sent if that server
                    // exists.
                    if (pipeboosterChild.IsServerExist())
                    {
                        await pipeboosterChild?.SendMsgAsync(msg);
                    }
                    else
                    {
                        this.LogError("System Optimizer Bg does not exist.");
                    }
                });
            }
        }

        private void Close()
        {
            // This uses the backing field, not the property, so the settings store is not read
            // again here.
            GameLauncherAnalytics.BoostNotificationCheckBoxSelection(_isDontAskAgainChecked);
            BoostNotificationClose?.Invoke(this, EventArgs.Empty);
        }

        private void NoCommandExecute()
        {
            // The list is not checked first, so saying No more than once adds the game again. The
            // opt-out only applies until the process ends.
            GameBoostNotificationOptOutList.Add(MyNotifiedGame);
            GameLauncherAnalytics.BoostNotificationNoButtonClicked(MyNotifiedGame.GameNode?.GetMetaDataId());
            Close();
        }

        private void YesCommandExecute()
        {
            GameLauncherAnalytics.BoostNotificationYesButtonClicked(MyNotifiedGame.GameNode?.GetMetaDataId());
            // The flag is set before BoostGame runs. BoostGame itself checks
            // GameNode.IsGameBoosted or the boost-all setting.
            MyNotifiedGame.IsGameBoosterEnabled = true;
            BoostGame();
            Close();
        }

        private void LoadedExecute()
        {
            //Subscribe for boost notification
            _eventAggregator.Subscribe<BoostNotificationEvent, App>(OnBoostNotificationEvent);
        }

        private void UnloadedExecute()
        {
            _eventAggregator.Unsubscribe<BoostNotificationEvent, App>(OnBoostNotificationEvent);
        }
    }
}
