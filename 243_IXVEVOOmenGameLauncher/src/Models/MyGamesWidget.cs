/*
 * Backs one My Games widget, either recent or favorites, as a bindable view model. The constructor
 * fixes the widget type and picks the empty-panel text. It also creates a SortAlgo held to the
 * recently played key. SetAndSortGameList takes the caller's list and registers it with
 * IGameCategorizedList under a list type chosen by widget type. It then applies the recent-first
 * sort to each group in CategorizedGameList. Setting GameList switches the two visibility
 * properties, so exactly one of the list and the empty panel shows.
 */
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using Prism.Mvvm;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.GameLauncher.Enums;
using IXVEVO.Omen.GamesCommonLib.GameList;

namespace IXVEVO.Omen.GameLauncher.Models;

public class MyGamesWidget : BindableBase
{
    private readonly IOCCCommonStore _store;
    private readonly IFeatureToggle _featureToggle;
    private readonly IGameCategorizedList _gameCategorizedList;
    private readonly MyGamesWidgetTypes _widgetType;
    /// <summary>
    /// Each widget owns its own SortAlgo, so its selected key is separate from other lists, though
    /// SortAlgo.SortKeys is static.
    /// </summary>
    private SortAlgo SortAlgo { get; }
    internal SortKey SortKey { get; }

    private ObservableCollection<MyGame> _gameList;
    public string EmptyGamePanelText { get; }
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public ObservableCollection<ExpandableListGroup> CategorizedGameList { get; }

    public ObservableCollection<MyGame> GameList
    {
        get => _gameList;
        set
        {
            // The value must not be null, since Count is read right after it is stored. Visibility
            // is decided only on assignment; adding or removing items in the same collection later
            // does not change it.
            SetProperty(ref _gameList, value);
            if (GameList.Count == 0)
            {
                GameListVisibility = Visibility.Collapsed;
                EmptyGameListVisibility = Visibility.Visible;
                return;
            }
            GameListVisibility = Visibility.Visible;
            EmptyGameListVisibility = Visibility.Collapsed;
        }
    }

    private Visibility _gameListVisibility;
    public Visibility GameListVisibility
    {
        get => _gameListVisibility;
        private set => SetProperty(ref _gameListVisibility, value);
    }

    private Visibility _emptyGameListVisibility;
    public Visibility EmptyGameListVisibility
    {
        get => _emptyGameListVisibility;
        private set => SetProperty(ref _emptyGameListVisibility, value);
    }

    public MyGamesWidget(MyGamesWidgetTypes widgetType, IGameCategorizedList gameCategorizedList,
        IOCCCommonStore store, IFeatureToggle featureToggle)
    {
        _widgetType = widgetType;
        _gameCategorizedList = gameCategorizedList ?? throw new ArgumentNullException(nameof(gameCategorizedList));
        _store = store ?? throw new ArgumentNullException(nameof(store));
        _featureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));

        CategorizedGameList = new ObservableCollection<ExpandableListGroup>();
        // Assigning through the property runs the setter, so both visibility fields get their
        // starting values here: an empty list shows the empty panel.
        GameList = new ObservableCollection<MyGame>();

        EmptyGamePanelText = widgetType == MyGamesWidgetTypes.RecentGames
            ? Properties.Resources.NoRecentGames
            : Properties.Resources.NoFavoriteGames;

        SortAlgo = new SortAlgo(_store, _featureToggle);
        // With SortKeyTypes.MyGamesWidget, SetSelectedSortKey returns RECENT unchanged. It skips
        // the saved setting and the Rewards key, so the widget sorts by last use, then by name.
        SortKey = SortAlgo.SetSelectedSortKey(SortAlgo.RECENT, SortKeyTypes.MyGamesWidget);
    }

    public void SetAndSortGameList(ObservableCollection<MyGame> gameList)
    {
        // The caller's collection reference itself is stored, so later edits to that collection
        // are seen through its default view.
        GameList = gameList;
        switch (_widgetType)
        {
            case MyGamesWidgetTypes.FavoriteGames:
                // GetDefaultView returns the shared default view of GameList; the as cast gives
                // null if that view is not a ListCollectionView, and SortAlgo then skips it.
                _gameCategorizedList.AddOrUpdateCustomList(Core.UI.Common.Enums.ListType.FavoriteGames,
                    CollectionViewSource.GetDefaultView(GameList) as ListCollectionView,
                    Properties.Resources.FavoritesLC, CategorizedGameList,
                    Core.UI.Common.Enums.GameGroup.UnGrouped);
                break;
            // Recent games, and any other widget type, use the AwarenessWidgets list type with the
            // mixed header.
            default:
                _gameCategorizedList.AddOrUpdateCustomList(Core.UI.Common.Enums.ListType.AwarenessWidgets,
                    CollectionViewSource.GetDefaultView(GameList) as ListCollectionView,
                    Properties.Resources.MyGamesMix, CategorizedGameList,
                    Core.UI.Common.Enums.GameGroup.UnGrouped);
                break;
        }

        // This runs after AddOrUpdateCustomList has received CategorizedGameList, so any group
        // placed there is sorted too.
        SortAlgo.AddOrUpdateSortInfo(CategorizedGameList);
    }
}
