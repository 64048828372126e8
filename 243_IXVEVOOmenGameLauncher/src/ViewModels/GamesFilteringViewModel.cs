using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.UI.Common.BehaviorCommand.Buttons;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.GameLauncher.Models;
using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.GameLauncher.Properties;
using IXVEVO.Omen.GameLauncher.Enums;

namespace IXVEVO.Omen.GameLauncher.ViewModels
{
    /// <summary>
    /// GamesFilteringViewModel class
    /// </summary>
    public class GamesFilteringViewModel : BindableBase
    {
        /// <summary>
        /// Backing field for <see cref="FilterSelected"/>.
        /// </summary>
        private bool _filterSelected;

        /// <summary>
        /// Keeps track of whether we retrieved the local(cached) game filters from registry, to be displayed in the default view.
        /// </summary>
        public bool RetrievedFiltersFromReg { get; set; }


        /// <summary>
        /// Contains an event that filtering process has completed
        /// </summary>
        public static EventHandler<string> FilteringCompleted { get; set; }

        /// <summary>
        /// Raised with the changed filter key, string.Empty after clearing, or FirstLoad on the
        /// first apply; it is invoked without a null check, so a subscriber must exist before any
        /// filter action.
        /// </summary>
        public static EventHandler<string> UpdateFilteredList { get; set; }

        /// <summary>
        /// Gets or sets the item selected command.
        /// </summary>
        /// <value>
        /// The item selected command.
        /// </value>
        public DelegateCommand<SortKey> ItemSelectedCommand { get; set; }
        /// <summary>
        /// Gets or sets the close filter menu command.
        /// </summary>
        /// <value>
        /// The close filter menu command.
        /// </value>
        public DelegateCommand CloseFilterMenuCommand { get; set; }
        /// <summary>
        /// Gets or sets the ClearFilters command.
        /// </summary>
        /// <value>
        /// The ClearFilters command.
        /// </value>
        public DelegateCommand ClearFiltersCommand { get; set; }

        /// <summary>
        /// Gets or sets the navigation request command for OnLoaded
        /// </summary>
        /// <value>OnLoaded command</value>
        public DelegateCommand OnLoaded { get; set; }

        /// <summary>
        /// Gets or sets the flag that indicates there is a filter was selected.
        /// </summary>
        /// <value>
        /// Flag that indicates there is a filter was selected.
        /// </value>
        public bool FilterSelected
        {
            get => _filterSelected;
            set => SetProperty(ref _filterSelected, value);
        }

        /// <summary>
        /// Gets or sets all filter names in Launcher sorting menu
        /// </summary>
        /// <value>
        /// List of class SortKey
        /// Each item in FilterMenuList contains parent sortkey (top level filter name) and children sortkeys (filter items)
        /// </value>
        public ObservableCollection<SortKey> FilterMenuList { get; set; }

        /// <summary>
        /// Gets or sets all filter names currently selected in Launcher sorting menu
        /// </summary>
        /// <value>
        /// List of class SortKey
        /// </value>
        public List<SortKey> SelectedItems { get; set; }

        /// <summary>
        /// The sort key most recently passed to ItemSelectedCommand; starts as an empty SortKey.
        /// </summary>
        public SortKey CurrentSortKey { get; set; }

        /// <summary>
        /// Maps each group name to its sub keys, including the leading "All" entry, so that "All"
        /// can select or clear a whole group.
        /// </summary>
        public Dictionary<string, List<SortKey>> MenuItemDictionary { get; set; }

        public ObservableCollection<MyGame> MyGames { get; set; }

        /// <summary>
        /// Passed to UpdateFilteredList to mark the first apply after filters are restored from the
        /// registry.
        /// </summary>
        public string FirstLoad { get; } = "FirstLoad";
        public string All { get; } = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Category_All;

        private readonly IGameFilteredList _gameFilteredList;

        /// <summary>
        /// Initializes a new instance of the <see cref="GamesFilteringViewModel" /> class.
        /// </summary>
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
        }

        /// <summary>
        /// Clears the filters currently applied.
        /// </summary>
        internal void ClearFiltersExecute()
        {
            // Nothing to clear, so no refresh event is raised.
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
            // An empty key tells listeners that every filter was removed.
            UpdateFilteredList(this, string.Empty);
        }

        /// <summary>
        /// Called when [loaded execute].
        /// </summary>
        private void OnLoadedExecute()
        {
            // use it to check whether sort key menu list content has changed.
            if (MyGames.Except(_gameFilteredList.GameList).Any() || _gameFilteredList.GameList.Except(MyGames).Any())
            {
                // The menu is rebuilt only when the two lists differ as sets in either direction,
                // so reloading with the same games keeps the user's selections.
                SetGameFilterList(_gameFilteredList.GameList);
            }
        }

        /// <summary>
        /// Applies filters to the current view.
        /// Typically called after game list is refreshed.
        /// Applications are filtered by game group, and selected filters.
        /// </summary>
        private void ApplyFilters()
        {
            var SelectedFilterSortKeys = new List<SortKey>();
            // The registry is read only once, on the first apply; after that, an empty selection
            // means the user cleared it.
            if (SelectedItems.Count == 0 && !RetrievedFiltersFromReg)
            {
                SelectedItems = _gameFilteredList.GetFilterInfoFromRegistry();
            }

            // display filters that were marked before in the filter menu
            foreach (var selectedItem in SelectedItems)
            {
                // The saved keys are separate objects, so each one is matched by parent and key to
                // the live menu item and replaced by it; saved keys that no longer exist are
                // dropped.
                foreach (var item in FilterMenuList.ToList())
                {
                    if (item.Key.Equals(selectedItem.Parent))
                    {
                        foreach (var subitem in item.SubKeys)
                        {
                            if (subitem.Key.Equals(selectedItem.Key))
                            {
                                subitem.IsSelected = true;
                                SelectedFilterSortKeys.Add(subitem);
                                break;
                            }
                        }
                    }
                }
            }
            SelectedItems = SelectedFilterSortKeys;


            // Group names must be published before the list refresh so the filter sees the current
            // groups.
            UpdateSelectedFilterGroups();

            // Applies the filter to the game view on first load.
            if (!RetrievedFiltersFromReg)
            {
                UpdateFilteredList(this, FirstLoad);
                RetrievedFiltersFromReg = true;
            }
        }

        /// <summary>
        /// Collapses the selected keys to the set of their parent group names; duplicates collapse,
        /// and no selection gives an empty set.
        /// </summary>
        private void UpdateSelectedFilterGroups()
        {
            var selectedFilterGroups = new HashSet<string>();

            foreach (var sortKey in SelectedItems)
            {
                selectedFilterGroups.Add(sortKey.Parent);
            }
            _gameFilteredList.SelectedFilterGroups = selectedFilterGroups;
        }

        /// <summary>
        /// Sets the filter menu 
        /// </summary>
        internal void SetGameFilterList(ObservableCollection<MyGame> gameList)
        {
            FilterMenuList.Clear();
            MenuItemDictionary.Clear();
            MyGames.Clear();

            // If any game uses the cloud launcher, the cloud filter groups are used for the whole
            // list; otherwise the local ones are.
            var groupNames = Enum.GetNames(
                gameList.Any(x => x.GameNode.Launcher == Platform.OMEN_GEFORCENOWLAUNCHER) ?
                (typeof(CloudGameFilter)) 
                : (typeof(LocalGameFilter)));
            foreach (var group in groupNames)
            {
                // The group name is parsed as GameGroup; if parsing fails, localFilter is the enum
                // default.
                Enum.TryParse(group, out GameGroup localFilter);

                // Keeps track of how many filter boxes to add to the sorting menu
                var subMenuItems = new List<string>();

                // Keeps track of the sub items contained within the filter menu
                var subItems = new List<SortKey>();

                // Displays a filter box for each subfilter
                foreach (var game in gameList)
                {
                    foreach (var item in _gameFilteredList.GetFilters(game, localFilter))
                    {
                        // Values that differ only in case are treated as one, and the first
                        // spelling seen is kept.
                        if (!subMenuItems.Contains(item, StringComparer.OrdinalIgnoreCase))
                        {
                            subMenuItems.Add(item);
                        }
                    }
                    if (!MyGames.Contains(game))
                    {
                        MyGames.Add(game);
                    }
                }

                foreach (var item in subMenuItems)
                {
                    subItems.Add(new SortKey(item, item, group));
                }

                MenuItemDictionary.Add(group, subItems);
                // Sorting here still affects the stored entry, because the dictionary holds the
                // same list.
                subItems.Sort(delegate (SortKey p, SortKey q)
                {
                    return p.LocalizedName.CompareTo(q.LocalizedName);
                });
                // "All" is inserted after sorting so it always stays first in every group.
                subItems.Insert(0, new SortKey(All, All, group));
                FilterMenuList.Add(new SortKey(
                    group, Properties.Resources.ResourceManager.GetString(group), subItems));
            }
            ApplyFilters();
        }

        /// <summary>
        /// Executes Item Selected command
        /// </summary>
        /// <param name="sortKeyItem">The sort key that was selected or deselected.</param>
        private void ItemSelectedExecute(SortKey sortKeyItem)
        {
            // "All" is matched by its key text, so a real filter value equal to the localized
            // "All" text would act as "All".
            if (sortKeyItem.Key.Equals(All))
            {
                AllSelectedHelper(sortKeyItem);
            }
            // if event is filter selected for the first
            else if (sortKeyItem.IsSelected)
            {
                if (!SelectedItems.Contains(sortKeyItem))
                {
                    SelectedItems.Add(sortKeyItem);
                }
            }
            else
            {
                // When any item is deselected, the group's "All" is cleared too, since the group
                // is no longer fully selected.
                MenuItemDictionary.TryGetValue(sortKeyItem.Parent, out List<SortKey> sortGroup);
                foreach (var k in sortGroup)
                {
                    if (k.Key.Equals(All) && k.IsSelected)
                    {
                        k.IsSelected = false;
                        SelectedItems.Remove(k);
                        break;
                    }
                }

                SelectedItems.Remove(sortKeyItem);
            }

            // Adding keys that are already present is skipped, so the count reflects distinct
            // selections.
            FilterSelected = SelectedItems.Count > 0;
            CurrentSortKey = sortKeyItem;
            UpdateSelectedFilterGroups();
            UpdateFilteredList(this, sortKeyItem.Key);
        }

        private void AllSelectedHelper(SortKey sortKeyItem)
        {
            MenuItemDictionary.TryGetValue(sortKeyItem.Parent, out List<SortKey> sortGroup);
            // A group whose parent is missing from the dictionary leaves sortGroup null and throws
            // here.
            if (sortGroup.Count > 0)
            {
                if (sortKeyItem.IsSelected)
                {
                    foreach (var k in sortGroup)
                    {
                        k.IsSelected = true;
                        if (!SelectedItems.Contains(k))
                        {
                            SelectedItems.Add(k);
                        }
                    }
                }
                else
                {
                    foreach (var k in sortGroup)
                    {
                        k.IsSelected = false;
                        SelectedItems.Remove(k);
                    }
                }
            }
        }

        /// <summary>
        /// Raises the filtering completed event.
        /// </summary>
        private void CloseFilterMenuExecute()
        {
            FilteringCompleted?.Invoke(this, null);
        }
    }

}
