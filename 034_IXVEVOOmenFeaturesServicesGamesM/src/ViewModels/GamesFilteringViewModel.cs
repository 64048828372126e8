/*
 * Builds a grouped filter menu for the games list and tracks which entries are selected.
 * SetGameFilterList rebuilds the menu: for each display group it collects distinct filter strings
 * from IGameFilteredList, sorts them and puts an "All" entry first. It then calls ApplyFilters,
 * which on the first run restores saved selections from the registry. Each selection change
 * updates SelectedItems and pushes the set of groups that have selections to the filtered list. It
 * also raises the static UpdateFilteredList with the touched key so listeners can refilter.
 * SetGameFilterList must run before item selection, because selection looks up groups in
 * MenuItemDictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Properties;
using Prism.Commands;
using Prism.Mvvm;
using Windows.UI.ViewManagement;

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels
{
    public class GamesFilteringViewModel : BindableBase
    {
        private readonly IGameFilteredList _gameFilteredList;
        private readonly AccessibilitySettings _accessibilitySettings;
        private bool _filterSelected = false;
        private bool _isHighContrast;

        /// <summary>
        /// The localized "All" text is both the key and the display name of each group's first
        /// entry. Selection handling spots that entry by comparing Key to this value.
        /// </summary>
        public string All { get; } = Core.UI.Common.Properties.Resources.Text_Category_All;
        /// <summary>
        /// This marker is sent through UpdateFilteredList only on the first ApplyFilters run, in
        /// place of a filter key.
        /// </summary>
        public string FirstLoad { get; } = "FirstLoad";

        public GamesFilteringViewModel(IGameFilteredList gameFilteredList)
        {
            _gameFilteredList = gameFilteredList;
            CurrentSortKey = new SortKey();
            MyGames = new ObservableCollection<MyGame>();
            OnLoaded = new DelegateCommand(OnLoadedExecute);
            ClearFiltersCommand = new DelegateCommand(ClearFiltersExecute);
            CloseFilterMenuCommand = new DelegateCommand(CloseFilterMenuExecute);
            ItemSelectedCommand = new DelegateCommand<SortKey>(ItemSelectedExecute);
            FilterMenuList = new ObservableCollection<SortKey>();
            SelectedItems = new List<SortKey>();
            MenuItemDictionary = new Dictionary<string, List<SortKey>>();
            _accessibilitySettings = new AccessibilitySettings();
        }

        /// <summary>
        /// Both handlers are static, so they are shared by every instance and outlive any single
        /// one.
        /// </summary>
        public static EventHandler<string> FilteringCompleted { get; set; }
        public static EventHandler<string> UpdateFilteredList { get; set; }
        public DelegateCommand ClearFiltersCommand { get; set; }
        public DelegateCommand CloseFilterMenuCommand { get; set; }
        public SortKey CurrentSortKey { get; set; }
        public ObservableCollection<SortKey> FilterMenuList { get; set; }

        public bool IsHighContrast
        {
            get => _isHighContrast;
            private set => SetProperty(ref _isHighContrast, value);
        }

        public string ClearFiltersText => Resources.ClearFilters;

        public bool FilterSelected
        {
            get => _filterSelected;
            set => SetProperty(ref _filterSelected, value);
        }

        public DelegateCommand<SortKey> ItemSelectedCommand { get; set; }
        public Dictionary<string, List<SortKey>> MenuItemDictionary { get; set; }
        public ObservableCollection<MyGame> MyGames { get; set; }
        public DelegateCommand OnLoaded { get; set; }
        /// <summary>
        /// This flag is set after the first ApplyFilters run, so the registry is read at most once
        /// unless something resets it through the public setter.
        /// </summary>
        public bool RetrievedFiltersFromReg { get; set; }
        public List<SortKey> SelectedItems { get; set; }

        /// <summary>
        /// An empty string tells UpdateFilteredList listeners that no specific key triggered the
        /// update.
        /// </summary>
        internal void ClearFiltersExecute()
        {
            ClearFilters();
            UpdateFilteredList?.Invoke(this, string.Empty);
        }

        internal void ClearFilters()
        {
            // With nothing selected it returns early, and FilterSelected is left as it is.
            if (SelectedItems == null || SelectedItems.Count == 0)
            {
                return;
            }

            foreach (var item in SelectedItems)
            {
                item.IsSelected = false;
            }

            SelectedItems.Clear();
            FilterSelected = false;
        }

        internal void SetGameFilterList(ObservableCollection<MyGame> gameList)
        {
            FilterMenuList.Clear();
            MenuItemDictionary.Clear();
            MyGames.Clear();

            // Each GameGroupsToDisplay name is parsed as a GameGroup, so the code expects every
            // display-group name to also be a GameGroup name.
            foreach (var groupName in Enum.GetNames(typeof(Core.UI.Common.Enums.GameGroupsToDisplay)))
            {
                Enum.TryParse(groupName, out Core.UI.Common.Enums.GameGroup gameGroup);
                List<string> uniqueFilters = new List<string>();
                List<SortKey> itemsList = new List<SortKey>();

                foreach (MyGame game in gameList)
                {
                    foreach (string filter in _gameFilteredList.GetFilters(game, gameGroup))
                    {
                        // Duplicates are removed case-insensitively and the first spelling is
                        // kept: "Action" followed by "action" leaves only "Action".
                        if (!uniqueFilters.Contains(filter, StringComparer.OrdinalIgnoreCase))
                        {
                            uniqueFilters.Add(filter);
                        }
                    }

                    // MyGames collects each game once, although the outer loop visits every game
                    // once per group.
                    if (!MyGames.Contains(game))
                    {
                        MyGames.Add(game);
                    }
                }

                foreach (string uniqueFilter in uniqueFilters)
                {
                    itemsList.Add(new SortKey(uniqueFilter, uniqueFilter, groupName));
                }

                // The dictionary holds this list instance. The sort and the insert below therefore
                // also change the dictionary's entry, which ends up with the "All" entry at index
                // 0.
                MenuItemDictionary.Add(groupName, itemsList);
                // The list is sorted with string.CompareTo on LocalizedName, which is
                // culture-sensitive.
                itemsList.Sort((p, q) => p.LocalizedName.CompareTo(q.LocalizedName));
                itemsList.Insert(0, new SortKey(All, All, groupName));
                // The group's display name comes from the resource whose name equals the group
                // name.
                FilterMenuList.Add(new SortKey(groupName, Resources.ResourceManager.GetString(groupName), itemsList));
            }

            ApplyFilters();
        }

        /// <summary>
        /// The group list includes the "All" entry itself. Checking "All" therefore adds it to
        /// SelectedItems next to every real filter, and unchecking it removes them all.
        /// </summary>
        private void AllSelectedHelper(SortKey sortKeyItem)
        {
            MenuItemDictionary.TryGetValue(sortKeyItem.Parent, out List<SortKey> categoryList);

            if (categoryList.Count > 0)
            {
                if (sortKeyItem.IsSelected)
                {
                    foreach (var category in categoryList)
                    {
                        category.IsSelected = true;
                        if (!SelectedItems.Contains(category))
                        {
                            SelectedItems.Add(category);
                        }
                    }
                }
                else
                {
                    foreach (var category in categoryList)
                    {
                        category.IsSelected = false;
                        SelectedItems.Remove(category);
                    }
                }
            }
        }

        private void ApplyFilters()
        {
            List<SortKey> selectedFilters = new List<SortKey>();

            // The registry is consulted only when nothing is selected yet and no earlier restore
            // has happened.
            if (SelectedItems.Count == 0 && !RetrievedFiltersFromReg)
            {
                SelectedItems = _gameFilteredList.GetFilterInfoFromRegistry();
            }

            // Saved or current selections are matched to the freshly built menu instances by
            // Parent and then Key. Entries with no match are dropped. Example: a saved
            // Genre/Racing disappears if no game yields "Racing".
            foreach (var selectedItem in SelectedItems)
            {
                foreach (var category in FilterMenuList.ToList())
                {
                    if (category.Key.Equals(selectedItem.Parent))
                    {
                        foreach (SortKey menuItem in category.SubKeys)
                        {
                            if (menuItem.Key.Equals(selectedItem.Key))
                            {
                                menuItem.IsSelected = true;
                                selectedFilters.Add(menuItem);
                                break;
                            }
                        }
                    }
                }
            }

            // SelectedItems is replaced by the matched menu instances, so later IsSelected changes
            // apply to the objects the menu shows.
            SelectedItems = selectedFilters;
            UpdateSelectedFilterGroups();

            if (!RetrievedFiltersFromReg)
            {
                UpdateFilteredList?.Invoke(this, FirstLoad);
                RetrievedFiltersFromReg = true;
            }
        }

        private void CloseFilterMenuExecute()
        {
            FilteringCompleted?.Invoke(this, null);
        }

        private void ItemSelectedExecute(SortKey sortKeyItem)
        {
            // IsSelected is read as the item's new state, which the view sets before the command
            // runs.
            if (sortKeyItem.Key.Equals(All))
            {
                AllSelectedHelper(sortKeyItem);
            }
            else if (sortKeyItem.IsSelected)
            {
                if (!SelectedItems.Contains(sortKeyItem))
                {
                    SelectedItems.Add(sortKeyItem);
                }
            }
            else
            {
                // Unchecking any single filter also unchecks that group's "All" entry, because the
                // group is no longer fully selected.
                MenuItemDictionary.TryGetValue(sortKeyItem.Parent, out List<SortKey> categoryList);
                foreach (var category in categoryList)
                {
                    if (category.Key.Equals(All) && category.IsSelected)
                    {
                        category.IsSelected = false;
                        SelectedItems.Remove(category);
                        break;
                    }
                }

                SelectedItems.Remove(sortKeyItem);
            }

            FilterSelected = SelectedItems.Count > 0;
            CurrentSortKey = sortKeyItem;
            UpdateSelectedFilterGroups();
            UpdateFilteredList?.Invoke(this, sortKeyItem.Key);
        }

        private void OnLoadedExecute()
        {
            // The menu is rebuilt only when the two game sets differ in either direction. A change
            // in order or duplicates alone does not trigger a rebuild.
            if (MyGames.Except(_gameFilteredList.GameList).Any() || _gameFilteredList.GameList.Except(MyGames).Any())
            {
                SetGameFilterList(_gameFilteredList.GameList);
            }

            IsHighContrast = _accessibilitySettings.HighContrast;
        }

        /// <summary>
        /// A group counts as selected if at least one of its entries is selected. The new set
        /// replaces the list's previous one entirely.
        /// </summary>
        private void UpdateSelectedFilterGroups()
        {
            var selectedFilterGroups = new HashSet<string>();
            foreach (SortKey item in SelectedItems)
            {
                selectedFilterGroups.Add(item.Parent);
            }

            _gameFilteredList.SelectedFilterGroups = selectedFilterGroups;
        }
    }
}
