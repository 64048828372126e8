/*
 * View model for a dashboard widget that shows the AI feature for one local game: its cover,
 * target FPS and measured average FPS, with a global on/off toggle. Loading registers for
 * background pipe messages, reads the toggle from the registry, fills the widget and then
 * subscribes to the toggle event; unloading undoes both registrations. Game-time and app-list
 * messages refresh the widget. Toggle changes are broadcast through the shared event aggregator so
 * every instance adopts them, and a per-instance flag makes an instance ignore its own broadcast.
 * Turning the toggle on can show a one-time announcement anchored to the clicked toggle.
 */
using System;
using System.Windows;
using System.Windows.Input;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Events;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Properties;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.ReleaseNotes.Prism;
using Prism.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using System.Threading.Tasks;
using System.Linq;
using IXVEVO.Omen.Features.Services.Games.Common.Pipe;
using IXVEVO.Omen.Features.Services.Games.Common.Events;

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels.Widgets
{

    public class OmenAiWidgetViewModel : BindableBase, IWidget
    {
        #region Statics
        /// <summary>
        /// Pack URI of an embedded placeholder; ImagePath keeps it until a game is selected.
        /// </summary>
        private static string DEFAULT_IMAGE_PATH => "/IXVEVO.Omen.Features.Services.Games.Module;component/Images/ai-widget-placeholder.jpg";
        #endregion

        #region Private Fields
        private bool _isOmenAiGlobalToggleEnabled;
        private string _imagePath = DEFAULT_IMAGE_PATH;
        private int _possibleFps;
        private MyGame _selectedGame;
        private int _yourFps;
        #endregion


        #region Constructors

        /// <summary>
        /// LearnMoreClickedCommand is created only when the configured link is a well-formed
        /// absolute URI; otherwise it stays null and a bound button has no command. Event
        /// subscriptions are left to LoadedCommand rather than made here.
        /// </summary>
        public OmenAiWidgetViewModel(IConfigAccess configAccess, IOmenAIToggleHelper valvaraAIToggleHelper, IEventAggregator eventAggregator, IGamesBGAdapter gamesBGAdapter, IAnnouncementDialogService announcementDialogService)
        {
            string learnMoreUrl = configAccess.OmenAiLearnMoreLink;
            if (Uri.IsWellFormedUriString(learnMoreUrl, UriKind.Absolute))
            {
                LearnMoreClickedCommand = new DelegateCommand(() => OnLearnMoreClicked(learnMoreUrl));
            }
            OmenAIToggleHelper = valvaraAIToggleHelper;
            EventAggregator = eventAggregator;
            GamesBGAdapter = gamesBGAdapter;
            AnnouncementDialogService = announcementDialogService;
            LoadedCommand = new DelegateCommand(OnWidgetLoaded);
            UnloadedCommand = new DelegateCommand(OnWidgetUnloaded);
            OmenAIGlobalToggleCommand = new DelegateCommand<FrameworkElement>(OmenAIGlobalToggleCommandExecute);
        }
        #endregion

        #region Public Properties
        public int Height
        {
            get;
            set;
        }

        public int Id
        {
            get;
            set;
        }

        public string ImagePath
        {
            get => _imagePath;
            private set => SetProperty(ref _imagePath, value);
        }

        /// <summary>
        /// The setter is public and raises change notification; the toggle command reads this value
        /// when it runs.
        /// </summary>
        public bool IsOmenAIGlobalToggleEnabled
        {
            get => _isOmenAiGlobalToggleEnabled;
            set => SetProperty(ref _isOmenAiGlobalToggleEnabled, value);
        }

        public ICommand LearnMoreClickedCommand
        {
            get;
        }

        public ICommand LoadedCommand { get; }
        public string Name => "VALVARA AI";

        public ICommand OmenAIGlobalToggleCommand { get; }
        public int PossibleFps
        {
            get => _possibleFps;
            private set => SetProperty(ref _possibleFps, value);
        }

        public MyGame SelectedGame
        {
            get => _selectedGame;
            private set => SetProperty(ref _selectedGame, value);
        }

        public ICommand UnloadedCommand { get; }
        public int Width
        {
            get;
            set;
        }

        public int YourFps
        {
            get => _yourFps;
            private set => SetProperty(ref _yourFps, value);
        }
        #endregion


        #region Private Properties

        private IAnnouncementDialogService AnnouncementDialogService { get; }

        private IEventAggregator EventAggregator { get; }

        private IGamesBGAdapter GamesBGAdapter { get; }

        private IOmenAIToggleHelper OmenAIToggleHelper { get; }

        /// <summary>
        /// Holds the element passed by the most recent toggle command. It serves as both the
        /// announcement's anchor and the source of its window, and stays null on an instance that
        /// was never clicked.
        /// </summary>
        private FrameworkElement OmenAIGlobalToggleFrameworkElement { get; set; }

        /// <summary>
        /// Because each OmenAI toggle instance hooks into the same EventAggregator we need to prevent the logic from being executed multiple times.
        /// Use this value to prevent re-executing code already executed from the current instance.
        /// </summary>
        private bool IsHandlingOmenAIGlobalToggleEvent { get; set; }
        #endregion


        #region Private Methods
        #region LearnMore
        private void OnLearnMoreClicked(string url)
        {
            // Shell execution lets the operating system's default handler open the URL; if
            // Process.Start throws, the analytics call is skipped.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
            GameLauncherAnalytics.TrackOmenAiWidgetLearnMoreClicked();
        }
        #endregion
        #region OmenAIGlobalToggle
        /// <summary>
        /// If the property reads true when the command runs, it is set back to false and only an
        /// enable request is published, with nothing saved here. Otherwise the current value, which
        /// is false on that branch, is saved and broadcast.
        /// </summary>
        private void OmenAIGlobalToggleCommandExecute(FrameworkElement frameworkElement)
        {
            OmenAIGlobalToggleFrameworkElement = frameworkElement;
            if (IsOmenAIGlobalToggleEnabled)
            {
                IsOmenAIGlobalToggleEnabled = false;
                EventAggregator.Publish<EnableOmenAIGlobalToggleRequestEvent>();
            }
            else
            {
                OmenAIGlobalToggleCommandExecuteContinued(IsOmenAIGlobalToggleEnabled);
            }
        }

        /// <summary>
        /// Instances that receive the broadcast run these same steps, so each of them also saves
        /// the value, publishes again and records analytics; while an instance's flag is up,
        /// publications reaching it are ignored. The finally block lowers the flag even on the
        /// early return or an exception.
        /// </summary>
        private void OmenAIGlobalToggleCommandExecuteContinued(bool isOmenAIToggleEnabled)
        {
            try
            {
                IsHandlingOmenAIGlobalToggleEvent = true;
                IsOmenAIGlobalToggleEnabled = isOmenAIToggleEnabled;
                OmenAIToggleHelper.SetOmenAIGlobalToggleRegistryKeyValue(isOmenAIToggleEnabled);
                EventAggregator.GetEvent<OmenAIGlobalToggleEvent>().Publish(isOmenAIToggleEnabled);
                GameLauncherAnalytics.TrackOmenAiWidgetToggleClicked(isOmenAIToggleEnabled, YourFps, PossibleFps);
                // Reading this value may create it, and the announcement is shown only when it
                // reports not yet shown, the new state is on and this instance's toggle element
                // is known.
                if (OmenAIToggleHelper.GetOrCreateOmenAIToggleInfoTooltipShownRegistryKeyValue() || !isOmenAIToggleEnabled || OmenAIGlobalToggleFrameworkElement == null)
                {
                    //Do not show the Announcement if its the OmenAiToggle has already be interacted with or if the new toggle state is "false"
                    return;
                }
                // Uses the element stored by the last command execute; an instance whose toggle
                // was never clicked has none and returned above.
                Window window = Window.GetWindow(OmenAIGlobalToggleFrameworkElement);
                // A null SelectedGame, meaning no local game had an AI iteration, selects the
                // games-not-available text.
                string announcementDialogMessage = SelectedGame == null ? Resources.OmenAIToggleMessageWhenGamesNotAvailable : Resources.OmenAIToggleMessageWhenGamesAvailable;
                // The dialog is placed bottom-left of the toggle element with a fixed offset of
                // (-10, 120).
                this.AnnouncementDialogService.ShowMessage(EventAggregator, window, GameLauncherStatics.OmenAIToggle, OmenAIGlobalToggleFrameworkElement, announcementDialogMessage, AnnouncementDialogPosition.BottomLeft, new Point(-10, 120));
            }
            finally
            {
                IsHandlingOmenAIGlobalToggleEvent = false;
            }
        }
        #endregion
        #region LifeCycle
        /// <summary>
        /// Because this handler is async void, exceptions raised after the await cannot reach the
        /// command's caller. The toggle is read before the first refresh, and the toggle-event
        /// subscription is made last, after the widget has been filled.
        /// </summary>
        private async void OnWidgetLoaded()
        {
            GamesBGAdapter.RegisterForEvents(new GamesBGAdapter.GamesBGMessage(RecieveBgMessage));
            IsOmenAIGlobalToggleEnabled = OmenAIToggleHelper.GetOrCreateOmenAIGlobalToggleRegistryKeyValue();
            GameLauncherAnalytics.TrackOmenAiWidgetShown();
            await UpdateWidget();
            // With no game selected the label is EventLabelNA, and on a first load both FPS values
            // are still 0.
            GameLauncherAnalytics.TrackOmenAiWidgetGameLoaded(SelectedGame != null ? SelectedGame.GameNode.GetMetaDataId() : GameLauncherStatics.EventLabelNA, YourFps, PossibleFps);
            EventAggregator.Subscribe<OmenAIGlobalToggleEvent, bool>(OnOmenAIGlobalToggleChanged);
        }

        /// <summary>
        /// Only an instance that has had a toggle click has an anchor element, so only such an
        /// instance can show the announcement from a received broadcast.
        /// </summary>
        private void OnOmenAIGlobalToggleChanged(bool isToggleEnabled)
        {

            if (IsHandlingOmenAIGlobalToggleEvent)
            {
                //If we are handling the event ourselves we do nothing. We can return here because we are the only current instance to have set this flag, all other instances will return here.
                return;
            }
            OmenAIGlobalToggleCommandExecuteContinued(isToggleEnabled);
        }
        /// <summary>
        /// Mirrors OnWidgetLoaded, so a widget that loads again registers afresh.
        /// </summary>
        private void OnWidgetUnloaded()
        {
            GamesBGAdapter.UnRegisterForEvents(new GamesBGAdapter.GamesBGMessage(RecieveBgMessage));
            EventAggregator.Unsubscribe<OmenAIGlobalToggleEvent, bool>(OnOmenAIGlobalToggleChanged);
        }
        #endregion
        #region GamesBGAdapter
        private void RecieveBgMessage(string message, object param)
        {
            // All other message types are ignored.
            if (message == GamesPipeEventStr.GAME_TIME_UPDATED || message == GamesPipeEventStr.APPLIST_UPDATED)
            {
                // The returned task is not awaited, so this handler returns before the refresh
                // ends and any exception stays inside that task.
                UpdateWidget();
            }
        }

        #endregion
        #region UI Updates
        /// <summary>
        /// Considers only games with a non-empty OmenAIIteration, and picks the highest TargetFPS,
        /// breaking ties by the most recent LastUsedDate. For example, with A at 144 used earlier,
        /// B at 144 used later and C at 120, B is chosen.
        /// </summary>
        private async Task UpdateWidget()
        {
            var selectedGameList = GamesBGAdapter.GetLocalGamesList().Where(g => !string.IsNullOrEmpty(g.GameNode.OmenAIIteration));
            //order the filtered selectedGameList based on criteria, take the first item and assign to the game variable 
            MyGame game = selectedGameList.OrderByDescending(p => p.GameNode.TargetFPS).ThenByDescending(q => q.GameNode.LastUsedDate).FirstOrDefault();
            // When no game qualifies, the previously shown game, image and FPS values are left as
            // they were.
            if (game == null)
            {
                return;
            }

            SelectedGame = game;
            // The cover is fetched only when CoverArt is empty, and ImagePath takes CoverArt as it
            // stands after the fetch, replacing the placeholder.
            if (string.IsNullOrEmpty(game.CoverArt))
            {
                await game.GetCoverImageAsync();
            }
            ImagePath = game.CoverArt;
            PossibleFps = game.GameNode.TargetFPS;
            // AverageFPS is text parsed as an integer: "57" gives 57, while "57.3", an empty
            // string or null gives 0.
            YourFps = int.TryParse(SelectedGame.GameNode.AverageFPS, out int yourFPS) ? yourFPS : 0;
        }
        #endregion
        #endregion


    }

}
