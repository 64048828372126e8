/*
 * Keeps filtered copies of a game list and its favorites based on selected filter keys, and saves
 * those keys to a settings store. Each SortKey names a filter group in Parent and a value in Key,
 * and IGameGroupingAlgo supplies the values a game has for a group.
 * SetFilteredListsUsingAllFilters rebuilds the filtered lists. With one or no group selected, any
 * selected key can admit a game; with several groups, a game must match in every group. AddGame
 * and RemoveGame keep FilteredGameList, FilteredFavoriteList and MyGameSortKeyDictionary in step.
 */
namespace IXVEVO.Omen.GameLauncher.Models
{
    using Core.Common.Utilities;
    using Core.UI.Common.Enums;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using IXVEVO.Omen.Core.Utilities;

    /// <summary>
    /// GameFilteredList
    /// </summary>
    internal class GameFilteredList : IGameFilteredList
    {
        /// <summary>
        /// Settings entry that holds the saved filters as Parent~Key entries separated by
        /// backslashes.
        /// </summary>
        private const string FILTER_KEY = "GameFilters";
        private const char BACK_SLASH_DELIM = '\\';
        private const char TILDE_DELIM = '~';

        private readonly IOmenCommandCenterRegistry _omenCommandCenterRegistry;
        private readonly IGameGroupingAlgo _gameGroupingAlgo;

        /// <summary>
        /// Game List
        /// </summary>
        public ObservableCollection<MyGame> GameList { get; set; }

        /// <summary>
        /// Favorite List
        /// </summary>
        public ObservableCollection<MyGame> FavoriteList { get; set; }

        /// <summary>
        /// Filtered Game List
        /// </summary>
        public ObservableCollection<MyGame> FilteredGameList { get; set; }

        /// <summary>
        /// Filtered FavoriteList
        /// </summary>
        public ObservableCollection<MyGame> FilteredFavoriteList { get; set; }

        /// <summary>
        /// My Game SortKey Dictionary
        /// </summary>
        public Dictionary<MyGame, SortKey> MyGameSortKeyDictionary { get; set; }

        /// <summary>
        /// Selected Filter Groups
        /// </summary>
        public HashSet<string> SelectedFilterGroups { get; set; }

        /// <summary>
        /// Game Filtered List
        /// </summary>
        /// <param name="gameGroupingAlgo"></param>
        /// <param name="omenCommandCenterRegistry"></param>
        public GameFilteredList(IGameGroupingAlgo gameGroupingAlgo, IOmenCommandCenterRegistry omenCommandCenterRegistry)
        {
            // Every collection starts empty rather than null; SetGameAndFavoriteLists later
            // replaces the two source lists.
            _gameGroupingAlgo = gameGroupingAlgo;
            _omenCommandCenterRegistry = omenCommandCenterRegistry;
            GameList = new ObservableCollection<MyGame>();
            FavoriteList = new ObservableCollection<MyGame>();
            FilteredGameList = new ObservableCollection<MyGame>();
            FilteredFavoriteList = new ObservableCollection<MyGame>();
            MyGameSortKeyDictionary = new Dictionary<MyGame, SortKey>();
            SelectedFilterGroups = new HashSet<string>();
        }

        /// <summary>
        /// Get Filters
        /// </summary>
        /// <param name="game"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public List<string> GetFilters(MyGame game, GameGroup filter)
        {
            return _gameGroupingAlgo.GetSubGroups(game, filter);
        }

        /// <summary>
        /// Set Filtered Lists
        /// </summary>
        /// <param name="sortKey"></param>
        /// <param name="favoriteList"></param>
        public void SetFilteredLists(SortKey sortKey, ObservableCollection<MyGame> favoriteList)
        {
            // If Parent does not name a GameGroup, the parse leaves group at the enum's zero value
            // and filtering continues with that value.
            _ = Enum.TryParse(sortKey.Parent, out GameGroup group);

            foreach (MyGame myGame in GameList.ToList())
            {
                foreach (string subGroup in _gameGroupingAlgo.GetSubGroups(myGame, group))
                {
                    // The match ignores case. The first matching subgroup decides the outcome: the
                    // game is added for a selected key and removed for an unselected one.
                    if (subGroup.Equals(sortKey.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        if (sortKey.IsSelected)
                        {
                            AddGame(myGame, favoriteList, sortKey);
                            break;
                        }
                        RemoveGame(myGame, favoriteList);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Groups the selected keys by Parent in first-seen order. For example, (G, a), (G, b), (P,
        /// c) gives G → [a, b] and P → [c]. Parent comparison is case-sensitive, and duplicate keys
        /// are kept.
        /// </summary>
        private Dictionary<string, List<string>> GetFilterDictionary(List<SortKey> selectedItems)
        {
            Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
            foreach (var item in selectedItems)
            {
                if (!dictionary.ContainsKey(item.Parent))
                {
                    List<string> keys = new List<string>();
                    foreach (var i in selectedItems.Where(x => x.Parent.Equals(item.Parent)))
                    {
                        keys.Add(i.Key);
                    }
                    dictionary.Add(item.Parent, keys);
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Set Filtered Lists Using All Filters
        /// </summary>
        /// <param name="selectedItems"></param>
        /// <param name="favoriteList"></param>
        public void SetFilteredListsUsingAllFilters(List<SortKey> selectedItems, ObservableCollection<MyGame> favoriteList)
        {
            // Both filtered lists are cleared, but MyGameSortKeyDictionary is not. A game's
            // earlier SortKey therefore stays recorded, and AddGame will not replace it.
            FilteredGameList.Clear();
            FilteredFavoriteList.Clear();
            // With more than one group selected, a game must match at least one key in every
            // group: AND across groups, OR within a group.
            if (SelectedFilterGroups.Count() > 1)
            {
                Dictionary<string, List<string>> selectedFilterDictionary = GetFilterDictionary(selectedItems);

                foreach (MyGame myGame in GameList.ToList())
                {
                    bool filtersFlag = true;
                    foreach (KeyValuePair<string, List<string>> keyValuePair in selectedFilterDictionary)
                    {
                        // A group name that fails to parse is skipped, so it excludes nothing.
                        if (Enum.TryParse(keyValuePair.Key, out GameGroup filterName))
                        {
                            List<string> gameSubGroup = _gameGroupingAlgo.GetSubGroups(myGame, filterName);

                            // Intersect compares values exactly and case-sensitively, unlike the
                            // case-insensitive match in SetFilteredLists.
                            if (!keyValuePair.Value.Intersect(gameSubGroup).Any())
                            {
                                filtersFlag = false;
                                break;
                            }
                        }
                    }
                    if (filtersFlag)
                    {
                        // For a game that passes, the first selected key adds it and records that
                        // key. An unselected key later in selectedItems removes it again, so the
                        // order of the keys matters.
                        foreach (SortKey sortKey in selectedItems)
                        {
                            if (sortKey.IsSelected)
                            {
                                AddGame(myGame, favoriteList, sortKey);
                                continue;
                            }
                            RemoveGame(myGame, favoriteList);
                        }
                    }
                    else
                    {
                        RemoveGame(myGame, favoriteList);
                    }
                }
            }
            else
            {
                // With one or no group, each key is applied on its own, so the result is the union
                // of games matching the selected keys.
                foreach (SortKey sortKey in selectedItems)
                {
                    SetFilteredLists(sortKey, favoriteList);
                }
            }
        }

        /// <summary>
        /// Remove Game
        /// </summary>
        /// <param name="game"></param>
        /// <param name="favoriteList"></param>
        private void RemoveGame(MyGame game, ObservableCollection<MyGame> favoriteList)
        {
            // A game not in the filtered list is ignored entirely, including its dictionary entry.
            if (!FilteredGameList.Contains(game))
            {
                return;
            }
            FilteredGameList.Remove(game);
            // Favorite removal checks the favoriteList argument, not the FavoriteList property.
            if (favoriteList.Contains(game))
            {
                FilteredFavoriteList.Remove(game);
            }
            if (MyGameSortKeyDictionary.ContainsKey(game))
            {
                _ = MyGameSortKeyDictionary.Remove(game);
            }
        }

        /// <summary>
        /// Add Game
        /// </summary>
        /// <param name="game"></param>
        /// <param name="favoriteList"></param>
        /// <param name="sortKey"></param>
        private void AddGame(MyGame game, ObservableCollection<MyGame> favoriteList, SortKey sortKey)
        {
            // A game already present is left unchanged, so the first SortKey recorded for it is
            // kept.
            if (!FilteredGameList.Contains(game))
            {
                FilteredGameList.Add(game);
                if (favoriteList.Contains(game))
                {
                    FilteredFavoriteList.Add(game);
                }
                if (!MyGameSortKeyDictionary.ContainsKey(game))
                {
                    MyGameSortKeyDictionary.Add(game, sortKey);
                }
            }
        }

        /// <summary>
        /// Clear Filtered Lists
        /// </summary>
        public void ClearFilteredLists()
        {
            // MyGameSortKeyDictionary is left untouched here.
            FilteredGameList.Clear();
            FilteredFavoriteList.Clear();
        }

        /// <summary>
        /// Set Game And Favorite Lists
        /// </summary>
        /// <param name="gameList"></param>
        /// <param name="favoriteList"></param>
        public void SetGameAndFavoriteLists(ObservableCollection<MyGame> gameList, ObservableCollection<MyGame> favoriteList)
        {
            // Keeps the caller's collections by reference, so later changes to them are seen here
            // without another call.
            GameList = gameList;
            FavoriteList = favoriteList;
        }

        /// <summary>
        /// Get Filter Info From Registry
        /// </summary>
        /// <returns></returns>
        public List<SortKey> GetFilterInfoFromRegistry()
        {
            List<SortKey> selectedItemList = new List<SortKey>();
            // The success flag is ignored; an empty or missing value results in an empty list.
            _ = _omenCommandCenterRegistry.TryGetValueFromSettings(FILTER_KEY, out string filePath);
            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    // For example, G~a\P~c gives two SortKeys; each entry's key text is passed
                    // twice and its group name last.
                    foreach (string item in filePath.Split(BACK_SLASH_DELIM).ToList())
                    {
                        List<string> keys = item.Split(TILDE_DELIM).ToList();
                        // An entry without a tilde makes keys[1] throw, and the catch below then
                        // returns an empty result.
                        selectedItemList.Add(new SortKey(keys[1], keys[1], keys[0]));
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"GameFilteredList, GetFilterInfoFromRegistry threw exception: {ex.Message}");
                    // One bad entry discards every key already read, so the result is either all
                    // keys or none.
                    selectedItemList.Clear();
                }
            }

            return selectedItemList;
        }

        /// <summary>
        /// Set FilterInfo In Registry
        /// </summary>
        /// <param name="filters"></param>
        public void SetFilterInfoInRegistry(List<SortKey> filters)
        {
            // Null or empty input stores an empty string, which GetFilterInfoFromRegistry reads
            // back as no filters.
            if (filters != null && filters.Count > 0)
            {
                StringBuilder fileDirectory = new StringBuilder();
                SortKey lastSortKey = filters.Last();
                foreach (SortKey sortKey in filters)
                {
                    // A backslash follows each entry except the last, so two keys give G~a\P~c.
                    if (!sortKey.Equals(lastSortKey))
                    {
                        _ = fileDirectory.Append($"{sortKey.Parent}{TILDE_DELIM}{sortKey.Key}{BACK_SLASH_DELIM}");
                    }
                    else
                    {
                        _ = fileDirectory.Append($"{sortKey.Parent}{TILDE_DELIM}{sortKey.Key}");
                    }
                }
                _omenCommandCenterRegistry.TrySetValueToSettings(FILTER_KEY, fileDirectory.ToString());
            }
            else
            {
                _omenCommandCenterRegistry.TrySetValueToSettings(FILTER_KEY, string.Empty);
            }
        }
    }
}
