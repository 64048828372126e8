/*
 * Holds the games shown in one My Games home widget, either recent or favorite games, and keeps
 * its visibility flags and sorted group view in step. The constructor picks the list type, header
 * and empty-panel text from the widget type, sets a sort key through SortAlgo, and subscribes to
 * sort-key and booster-change events. SetAndSortGameList is the entry point. It drops uninstalled
 * games, rebuilds the categorized group through the helper, applies sorting, trims each group to
 * MaxGamesToShow, and stamps the widget type on the games in GameList.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.Pipe;
using IXVEVO.Omen.Features.Services.Games.Module.Enums;
using IXVEVO.Omen.Features.Services.Games.Module.Events;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Properties;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{

    public class MyGamesWidget : BindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IGameCategorizedListHelper _gameCategorizedList;
        private readonly MyGamesWidgetType _widgetType;
        private readonly ListType _listType;
        /// <summary>
        /// Holds a localized header string passed to the helper as the list title, not a GameGroup
        /// value.
        /// </summary>
        private readonly string _gameGroup;
        private Visibility _emptyGameListVisibility;
        private ObservableCollection<MyGame> _gameList;
        private Visibility _gameListVisibility;

        /// <summary>
        /// store is not checked here, but the SortAlgo constructor throws ArgumentNullException
        /// when it is null.
        /// </summary>
        public MyGamesWidget(MyGamesWidgetType widgetType, IGameCategorizedListHelper gameCategorizedList, IOCCCommonStore store, IEventAggregator eventAggregator)
        {
            _widgetType = widgetType;
            _gameCategorizedList = gameCategorizedList ?? throw new ArgumentNullException(nameof(gameCategorizedList));
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));

            CategorizedGameList = new ObservableCollection<ExpandableListGroup>();

            // Assigning an empty list through the setter runs its visibility logic, so a new
            // widget starts with the empty panel visible and the list collapsed.
            GameList = new ObservableCollection<MyGame>();
            // Any type other than RecentGames, including NoWidget, gets the favorites empty text.
            EmptyGamePanelText = widgetType == MyGamesWidgetType.RecentGames ? Resources.NoRecentGames : Resources.NoFavoriteGames;

            // SortAlgo must exist before SetSortKey runs, because SetSortKey calls into it.
            SortAlgo = new SortAlgo(store);
            SetSortKey();

            // This test is the reverse of the one above: only FavoriteGames uses the favorites
            // list, so NoWidget gets RecentlyLaunched with the mixed header.
            if (_widgetType == MyGamesWidgetType.FavoriteGames)
            {
                _listType = ListType.Favorites;
                _gameGroup = Resources.FavoritesLC;
            }
            else
            {
                _listType = ListType.RecentlyLaunched;
                _gameGroup = Resources.MyGamesMix;
            }

            // A sort-key change only updates the selected key inside SortAlgo; views that are
            // already shown are not re-sorted until SetAndSortGameList runs again.
            _eventAggregator.Subscribe<SortKeyChangedEvent>(SetSortKey);
            _eventAggregator.Subscribe<GameBoosterValueChangedEvent, MyGame>(HandleGameBoosterValueChanged);
        }

        /// <summary>
        /// A game matches only when both its ID and its FriendlyName are equal. Only the first
        /// match is updated, and a game not in this widget's list is ignored.
        /// </summary>
        private void HandleGameBoosterValueChanged(MyGame game)
        {
            var gameToUpdate = GameList.FirstOrDefault(x =>
                x.GameNode.ID == game.GameNode.ID && x.GameNode.FriendlyName == game.GameNode.FriendlyName);

            if (gameToUpdate != null)
            {
                gameToUpdate.IsGameBoosterEnabled = game.IsGameBoosterEnabled;
            }
        }

        /// <summary>
        /// Static, so every widget instance caps each of its groups at three games.
        /// </summary>
        public static int MaxGamesToShow => 3;
        public ObservableCollection<ExpandableListGroup> CategorizedGameList { get; }
        public Visibility EmptyGameListVisibility { get => _emptyGameListVisibility; private set => SetProperty(ref _emptyGameListVisibility, value); }
        public string EmptyGamePanelText { get; }

        public ObservableCollection<MyGame> GameList
        {
            get => _gameList;
            // Visibility is recomputed only when the whole collection is replaced, so adding or
            // removing items in place leaves both flags unchanged.
            set
            {
                SetProperty(ref _gameList, value);
                if (GameList.Count == 0)
                {
                    GameListVisibility = Visibility.Collapsed;
                    EmptyGameListVisibility = Visibility.Visible;
                }
                else
                {
                    GameListVisibility = Visibility.Visible;
                    EmptyGameListVisibility = Visibility.Collapsed;
                }
            }
        }

        public Visibility GameListVisibility { get => _gameListVisibility; private set => SetProperty(ref _gameListVisibility, value); }

        private SortAlgo SortAlgo { get; }

        /// <summary>
        /// Uses an exact, case-sensitive match against the pipe event name; a null message throws
        /// because Equals is called on it.
        /// </summary>
        public static bool ShouldRefreshGameList(string message) => message.Equals(GamesPipeEventStr.APPLIST_UPDATED);

        /// <summary>
        /// True for either of two pipe messages, using the same exact-match rule as
        /// ShouldRefreshGameList.
        /// </summary>
        public static bool ShouldSortGameList(string message) => message.Equals(GamesPipeEventStr.GAME_LAUNCHED) || message.Equals(GamesPipeEventStr.GAME_TIME_UPDATED);

        public void SetAndSortGameList(ObservableCollection<MyGame> gameList)
        {
            SetGameList(gameList);

            // GetDefaultView returns the one default view WPF keeps for this collection, so the
            // sorting applied next affects that same view.
            _gameCategorizedList.AddOrUpdateCustomList(_listType, CollectionViewSource.GetDefaultView(GameList) as ListCollectionView, _gameGroup, CategorizedGameList, GameGroup.NoGroup);

            SortAlgo.AddOrUpdateSortInfo(CategorizedGameList);

            // The trim happens after sorting, so it keeps the first entries in sorted order. For
            // example, a group of 5 removes index 3 twice and keeps the top 3.
            for (var i = 0; i < CategorizedGameList.Count; i++)
            {
                var list = CategorizedGameList[i].GroupList;
                while (list.Count > MaxGamesToShow)
                {
                    list.RemoveAt(MaxGamesToShow);
                }
            }

            foreach (var game in GameList)
            {
                game.MyGamesWidgetType = _widgetType;
            }
        }

        /// <summary>
        /// Builds a new collection instead of filtering in place, so the caller's collection is
        /// untouched and the GameList setter runs exactly once.
        /// </summary>
        private void SetGameList(System.Collections.Generic.IReadOnlyCollection<MyGame> games)
        {
            var gameList = new ObservableCollection<MyGame>();
            foreach (var game in games)
            {
                if (!game.GameNode.IsUninstalled)
                {
                    gameList.Add(game);
                }
            }

            GameList = gameList;
        }

        /// <summary>
        /// The recent widget always sorts by RecentlyPlayed, because SetSelectedSortKey returns the
        /// passed key for RecentGamesWidget. The favorites widget passes FavoriteGamesWidget, so
        /// SortAlgo reloads settings and uses the stored MyGamesSort key, falling back to
        /// RecentlyPlayed.
        /// </summary>
        private void SetSortKey()
        {
            if (_widgetType == MyGamesWidgetType.FavoriteGames)
            {
                SortAlgo.SetSelectedSortKey(SortAlgo.RecentlyPlayed, SortKeyTypes.FavoriteGamesWidget);
            }
            else
            {
                SortAlgo.SetSelectedSortKey(SortAlgo.RecentlyPlayed, SortKeyTypes.RecentGamesWidget);
            }
        }
    }
}
