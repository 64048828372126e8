/*
 * Selects one of three sort keys and applies it as SortDescriptions on WPF ListCollectionViews.
 * SetSelectedSortKey stores the current key, taken either from the caller or from the store's
 * MyGamesSort value. AddOrUpdateSortInfo then turns that key into property-path sorts on each
 * view. A key must be selected first, because applying sorts with no key selected leaves views
 * untouched.
 */
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Module.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    internal class SortAlgo
    {
        /// <summary>
        /// Static instances shared by every SortAlgo; SortKeys holds these same three objects.
        /// </summary>
        internal static readonly SortKey AlphabeticalAtoZ = new SortKey
        {
            Key = A_TO_Z,
            LocalizedName = Properties.Resources.AlphabeticalAscending
        };

        internal static readonly SortKey AlphabeticalZtoA = new SortKey
        {
            Key = Z_TO_A,
            LocalizedName = Properties.Resources.AlphabeticalDescending
        };

        internal static readonly SortKey RecentlyPlayed = new SortKey
        {
            Key = RECENTLY_PLAYED,
            LocalizedName = Properties.Resources.RecentlyPlayed
        };

        /// <summary>
        /// The stored MyGamesSort value must equal one of these Key strings exactly for a saved
        /// choice to be recognized.
        /// </summary>
        const string A_TO_Z = "AtoZ";
        const string Z_TO_A = "ZtoA";
        const string RECENTLY_PLAYED = "RecentlyPlayed";

        private readonly IOCCCommonStore _store;
        private SortKey _selectedSort;
        /// <summary>
        /// These are property paths that WPF resolves on each item, so sorted items must expose
        /// GameNode with these members.
        /// </summary>
        private readonly string _friendlyName = "GameNode.FriendlyName";
        private readonly string _lastUsedDate = "GameNode.LastUsedDate";

        /// <summary>
        /// Static field initializers run before this body, so the three keys already exist when
        /// they are added.
        /// </summary>
        static SortAlgo()
        {
            SortKeys = new ObservableCollection<SortKey>
            {
                AlphabeticalAtoZ,
                AlphabeticalZtoA,
                RecentlyPlayed
            };
        }

        /// <summary>
        /// The null default still throws; the optional parameter only lets callers omit the
        /// argument in code, not run without a store.
        /// </summary>
        public SortAlgo(IOCCCommonStore store = null)
        {
            _store = store ?? throw new ArgumentNullException(nameof(store));
        }

        public static ObservableCollection<SortKey> SortKeys { get; }

        /// <summary>
        /// Groups whose Id is in the exception set keep their current sorting; a null set means
        /// every group is sorted.
        /// </summary>
        public void AddOrUpdateSortInfo(System.Collections.ObjectModel.ObservableCollection<IXVEVO.Omen.Core.UI.Common.Models.ExpandableListGroup> categorizedGameList,
            HashSet<IXVEVO.Omen.Core.UI.Common.Enums.ListType> sortingExceptionListID = null)
        {
            foreach (var group in categorizedGameList)
            {
                if (sortingExceptionListID?.Contains(group.Id) == true){
                    continue;
                }
                AddOrUpdateSortInfo(group.GroupList);
            }
        }

        public void AddOrUpdateSortInfo(ListCollectionView gameList)
        {
            // With no key selected yet, the view is left as it was, including any earlier sort
            // descriptions.
            if (gameList == null || _selectedSort == null) return;

            // Cleared first so that repeated calls replace the sorts instead of adding to them.
            gameList.SortDescriptions.Clear();

            // SortDescription is a struct, so any entry that no case assigns keeps a null
            // PropertyName and is skipped below.
            var sortDescription1 = new SortDescription();
            var sortDescription2 = new SortDescription();
            var sortDescription3 = new SortDescription();
            // An unknown key matches no case, leaves every entry empty, and so leaves the view
            // unsorted.
            switch (_selectedSort.Key)
            {
                case A_TO_Z:
                    sortDescription1.PropertyName = _friendlyName;
                    sortDescription1.Direction = ListSortDirection.Ascending;
                    break;

                case Z_TO_A:
                    sortDescription1.PropertyName = _friendlyName;
                    sortDescription1.Direction = ListSortDirection.Descending;
                    break;

                // Sorts the newest LastUsedDate first and breaks ties by name from A to Z, so two
                // games with equal dates appear alphabetically.
                case RECENTLY_PLAYED:
                    sortDescription1.PropertyName = _lastUsedDate;
                    sortDescription2.PropertyName = _friendlyName;
                    sortDescription1.Direction = ListSortDirection.Descending;
                    sortDescription2.Direction = ListSortDirection.Ascending;
                    break;
            }

            var sortDescriptionList = new List<SortDescription>()
            {
                sortDescription1,
                sortDescription2,
                sortDescription3
            };

            // DeferRefresh batches the changes, so the view refreshes once when the block exits
            // instead of once per added description.
            using (gameList.DeferRefresh())
            {
                foreach (var sortDescription in sortDescriptionList)
                {
                    if (!string.IsNullOrEmpty(sortDescription.PropertyName))
                    {
                        gameList.SortDescriptions.Add(sortDescription);
                    }
                }
                gameList.IsLiveFiltering = true;
            }
        }

        /// <summary>
        /// RecentGamesWidget takes the passed key as it is and skips the store. Every other type
        /// ignores the passed key, reloads settings, and looks up MyGamesSort among SortKeys. For
        /// example, a stored ZtoA selects AlphabeticalZtoA, while a null or unmatched value falls
        /// back to RecentlyPlayed.
        /// </summary>
        public SortKey SetSelectedSortKey(SortKey selectedSort, SortKeyTypes sortKeyType = SortKeyTypes.Default)
        {
            if (sortKeyType == SortKeyTypes.RecentGamesWidget)
            {
                return _selectedSort = selectedSort;
            }

            // Reload rereads persisted application settings; the action is passed to
            // OCCCommonStore.SetValue before _store.MyGamesSort is read below.
            OCCCommonStore.SetValue(() =>
            {
                Properties.Settings.Default.Reload();
            });

            foreach (var key in SortKeys)
            {
                if (key.Key.Equals(_store.MyGamesSort))
                {
                    selectedSort = key;
                    return _selectedSort = selectedSort;
                }
            }
            return _selectedSort = RecentlyPlayed;
        }
    }
}
