/*
 * Contract for filtering games. It keeps the full game and favorite lists beside their filtered
 * copies, plus the names of the selected filter groups and a SortKey for each game. The filtered
 * lists are rebuilt from either one SortKey or a list of them. Filter choices are read and written
 * as lists of SortKey.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Enums;

namespace IXVEVO.Omen.GameLauncher.Models;

public interface IGameFilteredList
{
    HashSet<string> SelectedFilterGroups { get; set; }
    Dictionary<MyGame, SortKey> MyGameSortKeyDictionary { get; set; }
    ObservableCollection<MyGame> GameList { get; set; }
    ObservableCollection<MyGame> FavoriteList { get; set; }
    ObservableCollection<MyGame> FilteredGameList { get; set; }
    ObservableCollection<MyGame> FilteredFavoriteList { get; set; }
    List<string> GetFilters(MyGame game, GameGroup filter);
    void ClearFilteredLists();

    void SetGameAndFavoriteLists(ObservableCollection<MyGame> gameList, ObservableCollection<MyGame> favoriteList);

    void SetFilteredLists(SortKey sortKey, ObservableCollection<MyGame> favoriteList);
    void SetFilteredListsUsingAllFilters(List<SortKey> selectedItems, ObservableCollection<MyGame> favoriteList);
    List<SortKey> GetFilterInfoFromRegistry();
    void SetFilterInfoInRegistry(List<SortKey> filters);
}
