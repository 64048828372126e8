/*
 * Chooses a sort key for game lists and turns it into WPF sort descriptions. SetSelectedSortKey
 * stores the chosen key on the instance. That key is either the one passed in for the widget case,
 * or one resolved from the saved setting with a fallback. AddOrUpdateSortInfo then reads that key
 * and the store's reverse flag to rebuild the SortDescriptions of one ListCollectionView, or of
 * each group in a collection. SortKeys is static and shared by all instances, and it gains the
 * Rewards key when the feature toggle enables it. Sorting does nothing until a key has been
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.GameLauncher.Enums;
using IXVEVO.Omen.GameLauncher.Properties;

namespace IXVEVO.Omen.GameLauncher.Models;

internal class SortAlgo
{
    private const string SORT_RECENT = "RECENT";
    private const string SORT_A2Z = "A2Z";
    internal const string SORT_REWARDS = "SORTREWARDS";

    private SortKey _selectedSort;
    /// <summary>
    /// Property paths for SortDescription; the dotted form reads a member of each item's GameNode.
    /// </summary>
    private readonly string FriendlyName = "GameNode.FriendlyName";
    private readonly string LastUsedDate = "GameNode.LastUsedDate";
    private readonly string HasReward = "HasReward";

    private readonly IOCCCommonStore _store;
    private readonly IFeatureToggle _featureToggle;

    /// <summary>
    /// SortKeys holds these same instances, and SortKey defines no Equals override, so the Contains
    /// checks below find these exact objects.
    /// </summary>
    internal static readonly SortKey Rewards = new() { Key = SORT_REWARDS, LocalizedName = Resources.RewardsSort };
    internal static readonly SortKey A2Z = new() { Key = SORT_A2Z, LocalizedName = Resources.Alphabetical };
    internal static readonly SortKey RECENT = new() { Key = SORT_RECENT, LocalizedName = Resources.RecentlyPlayed };

    public SortAlgo(IOCCCommonStore store, IFeatureToggle featureToggle)
    {
        _store = store ?? throw new ArgumentNullException(nameof(store));
        _featureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));
    }
    /// <summary>
    /// Builds its own store and leaves the feature toggle null; the null-conditional check in
    /// SetSelectedSortKey then treats rewards as off.
    /// </summary>
    public SortAlgo()
    {
        _store = new OCCCommonStore();
    }
    /// <summary>
    /// Static and mutable: once any instance adds Rewards, every instance sees it. Index 1 is
    /// RECENT, which the fallback below relies on.
    /// </summary>
    public static ObservableCollection<SortKey> SortKeys { get; private set; } =
        new()
        {
            A2Z,
            RECENT
        };

    public SortKey SetSelectedSortKey(SortKey selectedSort, SortKeyTypes sortKeyType = SortKeyTypes.Default)
    {
        // Widget case: the given key is stored and returned as is, with no settings read and no
        // change to SortKeys.
        if(sortKeyType == SortKeyTypes.MyGamesWidget)
        {
            return _selectedSort = selectedSort;
        }

        // Adds Rewards at most once, at index 2, so A2Z and RECENT keep their positions.
        if (_featureToggle?.ShouldEnableRewards360() == true && !SortKeys.Contains(Rewards))
        {
            SortKeys.Add(Rewards);
        }
        OCCCommonStore.SetValue(() =>
        {
            Settings.Default.Reload(); // In case there was a change not made through this interface
        });
        // Compares the saved key string with each offered key; string Equals is ordinal and
        // case-sensitive, and a null saved value matches nothing.
        foreach (var key in SortKeys)
        {
            if (key.Key.Equals(_store.MyGamesSort))
            {
                return _selectedSort = key;
            }
        }


        // No saved match, and the passed selectedSort is ignored on this path. Example: a saved
        // "A2Z" has already returned A2Z above. An unknown value returns Rewards if it is offered,
        // or otherwise SortKeys[1], which is RECENT.
        if (SortKeys.Contains(Rewards))
        {
            selectedSort = Rewards;
        }
        else
        {
            selectedSort = SortKeys[1];
        }
        return _selectedSort = selectedSort;
    }

    public void AddOrUpdateSortInfo(ObservableCollection<ExpandableListGroup> CategorizedGameList,
        HashSet<ListType> sortingExceptionListID = null)
    {
        // Groups whose Id is in sortingExceptionListID keep their current order; a null set means
        // every group is sorted.
        foreach (var group in CategorizedGameList)
        {
            if (sortingExceptionListID?.Contains(group.Id) != true)
            {
                AddOrUpdateSortInfo(group.GroupList);
            }
        }
    }

    public void AddOrUpdateSortInfo(ListCollectionView gameList)
    {
        // Reversal flips every direction of the chosen key, including the name tie-breaker.
        bool isReverse = _store.IsGamesSortOrderReversed;
        // Returns without touching the view when no key is selected yet, so its existing sort
        // stays.
        if (gameList == null || _selectedSort == null)
        {
            return;
        }

        // Existing descriptions are replaced, not merged.
        gameList.SortDescriptions.Clear();

        // Slots a key does not use keep a null PropertyName and are dropped in the loop below.
        SortDescription sortDesc1 = new();
        SortDescription sortDesc2 = new();
        SortDescription sortDesc3 = new();

        // A key string not listed here leaves all three slots empty, so the view ends up with no
        // sort.
        switch (_selectedSort.Key)
        {
            case SORT_A2Z:
                sortDesc1.PropertyName = FriendlyName;
                sortDesc1.Direction = isReverse ? ListSortDirection.Descending : ListSortDirection.Ascending;
                break;
            // Newest LastUsedDate first, with ties broken by name A to Z; reversed, it gives
            // oldest first and Z to A.
            case SORT_RECENT:
                sortDesc1.PropertyName = LastUsedDate;
                sortDesc1.Direction = isReverse ? ListSortDirection.Ascending : ListSortDirection.Descending;
                sortDesc2.PropertyName = FriendlyName;
                sortDesc2.Direction = isReverse ? ListSortDirection.Descending : ListSortDirection.Ascending;
                break;
            // False sorts before true, so descending puts games with HasReward true first, then
            // the most recently used, then by name.
            case SORT_REWARDS:
                sortDesc1.PropertyName = HasReward;
                sortDesc1.Direction = isReverse ? ListSortDirection.Ascending : ListSortDirection.Descending;
                sortDesc2.PropertyName = LastUsedDate;
                sortDesc2.Direction = isReverse ? ListSortDirection.Ascending : ListSortDirection.Descending;
                sortDesc3.PropertyName = FriendlyName;
                sortDesc3.Direction = isReverse ? ListSortDirection.Descending : ListSortDirection.Ascending;
                break;
        }

        var sortDescList = new List<SortDescription>();
        sortDescList.Add(sortDesc1);
        sortDescList.Add(sortDesc2);
        sortDescList.Add(sortDesc3);

        // DeferRefresh holds back view refreshes until the block ends, so the added descriptions
        // apply in one refresh.
        using (gameList.DeferRefresh())
        {
            foreach (var sortDesc in sortDescList)
            {
                if (!string.IsNullOrEmpty(sortDesc.PropertyName))
                {
                    gameList.SortDescriptions.Add(sortDesc);
                }
            }

            // Live filtering is switched on inside the same deferred block.
            gameList.IsLiveFiltering = true;
        }

    }
}
