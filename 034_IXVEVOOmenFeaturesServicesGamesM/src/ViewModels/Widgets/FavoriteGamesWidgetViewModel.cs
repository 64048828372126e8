/*
 * Favorite-games widget. It fetches the favorite list from the background games adapter off the UI
 * thread and passes it to a MyGamesWidget set up for favorites, which sorts and exposes it. On
 * load it fetches the list, sends an analytics screen event, then registers for adapter messages.
 * Each message either re-sorts the cached list or fetches it again. Unloading unregisters the
 * handler.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.UI.Common.Events;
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

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels.Widgets
{
    public class FavoriteGamesWidgetViewModel : MyGamesWidgetViewModel
    {
        private readonly IGamesBGAdapter _gamesBGAdapter;
        /// <summary>
        /// Cache of the last fetched favorites. It starts empty, so a sort message that arrives
        /// before loading sorts an empty list.
        /// </summary>
        private ObservableCollection<MyGame> _favoriteList;

        public FavoriteGamesWidgetViewModel(IGamesBGAdapter gamesBGAdapter, IGameCategorizedListHelper gameCategorizedList, IRegionManager regionManager,
            IOCCCommonStore store, IEventAggregator eventAggregator, IFeatureToggle featureToggle)
            : base(eventAggregator, Resources.Widget_Favorite_Games.ToUpper(), GameLauncherStatics.MyGamesFavorite)
        {
            _gamesBGAdapter = gamesBGAdapter ?? throw new System.ArgumentNullException(nameof(gamesBGAdapter));
            _favoriteList = new ObservableCollection<MyGame>();

            // The widget is given the category helper, store and event aggregator passed in, and
            // is set up for the favorites category.
            MyGamesWidget = new MyGamesWidget(MyGamesWidgetType.FavoriteGames, gameCategorizedList, store, eventAggregator);

            LoadedCommand = new DelegateCommand(LoadedExecute);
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
            // The sort check is tested first, so a message matching both checks only re-sorts the
            // cached list.
            if (MyGamesWidget.ShouldSortGameList(message))
            {
                MyGamesWidget.SetAndSortGameList(_favoriteList);
            }
            else if (MyGamesWidget.ShouldRefreshGameList(message))
            {
                // The fetched list is stored in _favoriteList, so a later sort message
                // re-sorts the current list.
                _favoriteList = _gamesBGAdapter.GetFavoriteList(false);
                MyGamesWidget.SetAndSortGameList(_favoriteList);
            }
        }

        /// <summary>
        /// As async void, the command returns at the first await, and an exception raised after it
        /// does not reach the caller.
        /// </summary>
        private async void LoadedExecute()
        {
            await SetFavoritesListAsync();
            // The analytics task is not awaited, so registration follows without waiting for it.
            GameLauncherAnalytics.TrackMyGamesWidgetScreenEvent($"/{GameLauncherStatics.WidgetMyGames}{GameLauncherStatics.Favorite}").ConfigureAwait(false);
            // Registration comes after the first fetch, so handled messages find a loaded cache.
            _gamesBGAdapter.RegisterForEvents(ReceiveBgMessage);
        }

        private async Task SetFavoritesListAsync()
        {
            // The fetch runs on the thread pool. When started from the UI thread, the await
            // resumes there before the widget is updated.
            _favoriteList = await Task.Run(() => _gamesBGAdapter.GetFavoriteList(false));

            //Update game widget results
            MyGamesWidget.SetAndSortGameList(_favoriteList);
        }

        private void UnloadedExecute()
        {
            // Stops background messages while unloaded; the next Loaded command fetches again and
            // registers again.
            _gamesBGAdapter.UnRegisterForEvents(ReceiveBgMessage);
        }
    }
}
