/*
 * Keeps filtered copies of a game list and its favorites in line with the filter chips the user
 * selects, and saves the selected chips in a settings string. Each chip is a SortKey whose Parent
 * names a GameGroup and whose Key is one value of that group. GameGroupingAlgo supplies the values
 * each game has for a group. AddGame and RemoveGame are the only places that change
 * FilteredGameList, FilteredFavoriteList and MyGameSortKeyDictionary together. They keep all three
 * in step for each game they add or remove.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Games.Common.Models;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    internal class GameFilteredList : IGameFilteredList
    {
        /// <summary>
        /// Saved filters have the form "Parent~Key\Parent~Key": tildes join a parent and key, and
        /// backslashes separate entries.
        /// </summary>
        private const char BACK_SLASH_DELIM = '\\';
        private const string FILTER_KEY = "GameFilters";
        private const char TILDE_DELIM = '~';
        private readonly IGameGroupingAlgo _gameGroupingAlgo;
        private readonly IOmenCommandCenterSettingsProvider _omenCommandCenterRegistry;

        public GameFilteredList(IGameGroupingAlgo gameGroupingAlgo, IOmenCommandCenterSettingsProvider omenCommandCenterRegistry)
        {
            _gameGroupingAlgo = gameGroupingAlgo;
            _omenCommandCenterRegistry = omenCommandCenterRegistry;
            // Every collection starts empty rather than null. SetGameAndFavoriteLists later
            // replaces GameList and FavoriteList with the caller's instances.
            GameList = new ObservableCollection<MyGame>();
            FavoriteList = new ObservableCollection<MyGame>();
            FilteredGameList = new ObservableCollection<MyGame>();
            FilteredFavoriteList = new ObservableCollection<MyGame>();
            MyGameSortKeyDictionary = new Dictionary<MyGame, SortKey>();
            SelectedFilterGroups = new HashSet<string>();
        }

        public ObservableCollection<MyGame> FavoriteList { get; set; }

        public ObservableCollection<MyGame> FilteredFavoriteList { get; set; }

        public ObservableCollection<MyGame> FilteredGameList { get; set; }

        public ObservableCollection<MyGame> GameList { get; set; }

        public Dictionary<MyGame, SortKey> MyGameSortKeyDictionary { get; set; }

        public HashSet<string> SelectedFilterGroups { get; set; }

        public void ClearFilteredLists()
        {
            FilteredGameList.Clear();
            FilteredFavoriteList.Clear();
        }

        public List<SortKey> GetFilterInfoFromRegistry()
        {
            var selectedFilters = new List<SortKey>();
            var filters = _omenCommandCenterRegistry.GetStringValue(FILTER_KEY, string.Empty);
            if (!string.IsNullOrEmpty(filters))
            {
                try
                {
                    // Each entry such as "A~x" becomes a SortKey built from the key twice and the
                    // parent third.
                    var filterList = filters.Split(BACK_SLASH_DELIM).ToList();

                    foreach (var filter in filterList)
                    {                        
                        var splitFilter = filter.Split(TILDE_DELIM).ToList();
                        selectedFilters.Add(new SortKey(splitFilter[1], splitFilter[1], splitFilter[0]));
                    }
                }
                catch (Exception e)
                {
                    // An entry with no tilde makes splitFilter[1] throw. The error is logged and
                    // the whole result is emptied, so no partial filter set is returned.
                    this.LogException(e, methodName: nameof(GetFilterInfoFromRegistry));
                    selectedFilters.Clear();
                }
            }

            return selectedFilters;
        }

        public IReadOnlyList<string> GetFilters(MyGame game, GameGroup filter)
        {
            return _gameGroupingAlgo.GetSubGroups(game, filter);
        }

        public void SetFilteredLists(SortKey sortKey, ObservableCollection<MyGame> favoriteList)
        {
            // The TryParse result is not checked. A Parent that is not a GameGroup name leaves
            // filter at default(GameGroup).
            Enum.TryParse(sortKey.Parent, out GameGroup filter);

            // Iterates a snapshot of GameList. Key matching ignores case, and the break handles
            // each game at most once for this key.
            foreach (MyGame game in GameList.ToList())
            {
                var subGroups = _gameGroupingAlgo.GetSubGroups(game, filter);
                foreach (string gameFilter in subGroups)
                {
                    if (gameFilter.Equals(sortKey.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        if (sortKey.IsSelected)
                        {
                            AddGame(game, favoriteList, sortKey);
                        }
                        else
                        {
                            RemoveGame(game, favoriteList);
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Both filtered lists are rebuilt from scratch. With more than one selected filter group,
        /// a game must match at least one key in every group: groups combine with AND, and keys
        /// within a group combine with OR. Otherwise each key is applied in turn through
        /// SetFilteredLists.
        /// </summary>
        public void SetFilteredListsUsingAllFilters(List<SortKey> selectedItems, ObservableCollection<MyGame> favoriteList)
        {
            FilteredGameList.Clear();
            FilteredFavoriteList.Clear();

            if (SelectedFilterGroups.Count() > 1)
            {
                // For example, with {A: [x, y], B: [z]}, a game whose A values include y and whose
                // B values include z passes. A game whose only B value is w fails.
                var filterDictionary = GetFilterDictionary(selectedItems);
                foreach (MyGame game in GameList.ToList())
                {
                    var addGame = true;

                    foreach (var pair in filterDictionary)
                    {
                        // Entries whose parent is not a GameGroup name are skipped, so they never
                        // exclude a game.
                        if (Enum.TryParse(pair.Key, out GameGroup filter))
                        {
                            var gameSubGroups = _gameGroupingAlgo.GetSubGroups(game, filter);

                            var itemsForEntireFilter = pair.Value.Intersect(gameSubGroups);

                            if (!itemsForEntireFilter.Any())
                            {
                                addGame = false;
                                break;
                            }
                        }
                    }

                    if (addGame)
                    {
                        foreach (var item in selectedItems)
                        {
                            if (item.IsSelected)
                            {
                                AddGame(game, favoriteList, item);
                            }
                            else
                            {
                                RemoveGame(game, favoriteList);
                            }
                        }
                    }
                    else
                    {
                        RemoveGame(game, favoriteList);
                    }
                }
            }
            else
            {
                foreach (var item in selectedItems)
                {
                    SetFilteredLists(item, favoriteList);
                }
            }
        }

        public void SetFilterInfoInRegistry(List<SortKey> filters)
        {
            // A null or empty list writes an empty string, and GetFilterInfoFromRegistry reads
            // that back as no filters.
            if (filters == null || filters.Count == 0)
            {
                _omenCommandCenterRegistry.SetStringValue(FILTER_KEY, string.Empty);
                return;
            }

            StringBuilder builder = new StringBuilder();
            SortKey last = filters.Last();
            // A backslash follows every entry except the last. For example, keys (A, x) and (B, y)
            // produce "A~x\B~y", which splits back into the same two parent/key pairs.
            foreach (SortKey filter in filters)
            {
                if (!filter.Equals(last))
                {
                    builder.Append($"{filter.Parent}{TILDE_DELIM}{filter.Key}{BACK_SLASH_DELIM}");
                }
                else
                {
                    builder.Append($"{filter.Parent}{TILDE_DELIM}{filter.Key}");
                }
            }

            _omenCommandCenterRegistry.SetStringValue(FILTER_KEY, builder.ToString());
        }

        public void SetGameAndFavoriteLists(ObservableCollection<MyGame> gameList, ObservableCollection<MyGame> favoriteList)
        {
            GameList = gameList;
            FavoriteList = favoriteList;
        }

        /// <summary>
        /// A game already in FilteredGameList is left untouched. As a result, FilteredFavoriteList
        /// and the dictionary keep the first SortKey that admitted it. A game enters
        /// FilteredFavoriteList only if it is in the favoriteList passed in.
        /// </summary>
        private void AddGame(MyGame game, ObservableCollection<MyGame> favoriteList, SortKey sortKey)
        {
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
        /// Keys are grouped by Parent in the order each parent is first seen. Parent names are
        /// compared case-sensitively, and duplicate keys are kept.
        /// </summary>
        private Dictionary<string, List<string>> GetFilterDictionary(List<SortKey> selectedItems)
        {
            var filterDictionary = new Dictionary<string, List<string>>();
            foreach (var item in selectedItems)
            {
                if (!filterDictionary.ContainsKey(item.Parent))
                {
                    var list = new List<string>();
                    foreach (var filter in selectedItems.Where(x => x.Parent.Equals(item.Parent)))
                    {
                        list.Add(filter.Key);
                    }

                    filterDictionary.Add(item.Parent, list);
                }
            }

            return filterDictionary;
        }

        private void RemoveGame(MyGame game, ObservableCollection<MyGame> favoriteList)
        {
            // A game not in FilteredGameList returns early, leaving FilteredFavoriteList and the
            // dictionary untouched for it.
            if (!FilteredGameList.Contains(game))
            {
                return;
            }

            FilteredGameList.Remove(game);
            if (favoriteList.Contains(game))
            {
                FilteredFavoriteList.Remove(game);
            }

            if (MyGameSortKeyDictionary.ContainsKey(game))
            {
                MyGameSortKeyDictionary.Remove(game);
            }
        }
    }
}
