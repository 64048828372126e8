/*
 * Recent-games widget. It loads the local games list off the UI thread and passes it to a
 * MyGamesWidget set up for recent games, which sorts and exposes the list. On load it fetches the
 * list, sends an analytics screen event, then registers for background adapter messages. Each
 * message either re-sorts the cached list or fetches a fresh one. Unloading unregisters the
 * handler.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Enums;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Properties;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using static IXVEVO.Omen.Features.Services.Games.Module.Utilities.GamesBGAdapter;

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels
{
    public class RecentGamesWidgetViewModel : MyGamesWidgetViewModel
    {
        private readonly IGameCategorizedListHelper _gameCategorizedList;
        private readonly IGamesBGAdapter _gamesBGAdapter;
        private readonly IOCCCommonStore _store;
        /// <summary>
        /// Cache of the last fetched list. It starts empty, so a sort message that arrives before
        /// loading sorts an empty list.
        /// </summary>
        private ObservableCollection<MyGame> _localGameList;

        public RecentGamesWidgetViewModel(IGamesBGAdapter gamesBGAdapter, IGameCategorizedListHelper gameCategorizedList,
            IRegionManager regionManager, IOCCCommonStore store, IEventAggregator eventAggregator, IFeatureToggle featureToggle)
            : base(eventAggregator, Resources.Widget_Recent_Games.ToUpper(), GameLauncherStatics.MyGamesRecent)
        {
            _gamesBGAdapter = gamesBGAdapter ?? throw new System.ArgumentNullException(nameof(gamesBGAdapter));
            _gameCategorizedList = gameCategorizedList ?? throw new System.ArgumentNullException(nameof(gameCategorizedList));
            _store = store ?? throw new System.ArgumentNullException(nameof(store));
            _localGameList = new ObservableCollection<MyGame>();

            // The widget shares the category helper, store and event aggregator that were passed
            // in, and is set up for the recent-games category.
            MyGamesWidget = new MyGamesWidget(MyGamesWidgetType.RecentGames, _gameCategorizedList, _store, eventAggregator);

            // DelegateCommand takes a plain action, so the awaitable LoadedExecute is wrapped in
            // an async lambda, and the command returns at the first await.
            LoadedCommand = new DelegateCommand(
                async () => { await LoadedExecute(); });
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            MoreInfoNavCommand = new DelegateCommand<MyGame>(MoreInfoNavCommandExecute);
            MyGamesNavCommand = new DelegateCommand(MyGamesNavCommandExecute);
            MyGamesWidgetEllipseMenuCommand = new DelegateCommand(MyGamesWidgetEllipseMenuCommandExecute);
            RemoveWidgetCommand = new DelegateCommand(RemoveWidgetCommandExecute);
            ConfigureWidgetCommand = new DelegateCommand(ConfigureWidgetCommandExecute);
            ResizeWidgetCommand = new DelegateCommand(ResizeWidgetCommandExecute);
        }

        public DelegateCommand ConfigureWidgetCommand { get; }

        public DelegateCommand EnableBoosterWidgetCommand { get; }

        public DelegateCommand LoadedCommand { get; }

        public DelegateCommand<MyGame> MoreInfoNavCommand { get; }

        public DelegateCommand MyGamesNavCommand { get; }

        public MyGamesWidget MyGamesWidget { get; }

        public DelegateCommand MyGamesWidgetEllipseMenuCommand { get; }

        public DelegateCommand RemoveWidgetCommand { get; }

        public DelegateCommand ResizeWidgetCommand { get; }

        public DelegateCommand UnloadedCommand { get; }

        internal void ReceiveBgMessage(string message, object param)
        {
            // The sort check wins: a message that matches both checks only re-sorts and never
            // refetches.
            if (MyGamesWidget.ShouldSortGameList(message))
            {
                MyGamesWidget.SetAndSortGameList(_localGameList);
            }
            else if (MyGamesWidget.ShouldRefreshGameList(message))
            {
                // The fetched list replaces the widget's contents and is stored in
                // _localGameList, so a later sort message re-sorts the refreshed list.
                _localGameList = _gamesBGAdapter.GetLocalGamesList();
                // The refetched list replaces the cache before sorting, so later sort messages
                // work on it.
                MyGamesWidget.SetAndSortGameList(_localGameList);
            }
        }

        internal async Task LoadedExecute()
        {
            await SetGamesListAsync();
            // The analytics task is not awaited, so loading continues to registration without
            // waiting for it.
            GameLauncherAnalytics.TrackMyGamesWidgetScreenEvent($"/{GameLauncherStatics.WidgetMyGames}{GameLauncherStatics.Recent}").ConfigureAwait(false);
            // Registration comes after the first list is in place, so messages handled from then
            // on act on a loaded cache.
            _gamesBGAdapter.RegisterForEvents(ReceiveBgMessage);
        }

        private async Task SetGamesListAsync()
        {
            // The fetch runs on the thread pool. When started from the UI thread, the await
            // resumes there, so the widget is updated on the UI thread.
            _localGameList = await Task.Run(() => _gamesBGAdapter.GetLocalGamesList());

            //Update game widget result
            MyGamesWidget.SetAndSortGameList(_localGameList);
        }

        private void UnloadedExecute()
        {
            // Stops background messages while unloaded; a later Loaded command fetches again and
            // registers again.
            _gamesBGAdapter.UnRegisterForEvents(ReceiveBgMessage);
        }
    }
}
