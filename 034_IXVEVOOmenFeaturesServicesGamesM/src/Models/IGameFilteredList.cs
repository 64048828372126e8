/*
 * A contract for holding a game list and a favorites list plus filtered copies of both. Filters
 * are applied either from one SortKey or from all selected keys together. The selected filters can
 * be saved to and read back from the registry. MyGameSortKeyDictionary maps each game to a
 * SortKey, and SelectedFilterGroups is a set of strings, so duplicate entries collapse.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public interface IGameFilteredList
    {
        ObservableCollection<MyGame> FavoriteList { get; set; }

        ObservableCollection<MyGame> FilteredFavoriteList { get; set; }
        ObservableCollection<MyGame> FilteredGameList { get; set; }
        ObservableCollection<MyGame> GameList { get; set; }
        Dictionary<MyGame, SortKey> MyGameSortKeyDictionary { get; set; }
        HashSet<string> SelectedFilterGroups { get; set; }

        void ClearFilteredLists();
        List<SortKey> GetFilterInfoFromRegistry();
        IReadOnlyList<string> GetFilters(MyGame game, GameGroup filter);
        void SetFilteredLists(SortKey sortKey, ObservableCollection<MyGame> favoriteList);
        void SetFilteredListsUsingAllFilters(List<SortKey> selectedItems, ObservableCollection<MyGame> favoriteList);
        void SetFilterInfoInRegistry(List<SortKey> filters);
        void SetGameAndFavoriteLists(ObservableCollection<MyGame> gameList, ObservableCollection<MyGame> favoriteList);
    }
}
