/*
 * Builds and refreshes the expandable game sections of a categorized list and remembers the chosen
 * grouping mode in the settings store. AddOrUpdateCustomList first removes every section whose
 * header is not a default header. It then asks GameGroupingAlgo to split a source view into named
 * groups and adds or updates one section per group. The grouping mode is read from settings on the
 * first GetGroupInfo call and then cached. SetGroupInfo changes only that cache, and
 * CreateOrUpdateGroupInfoToRegistry writes the stored value.
 */
namespace IXVEVO.Omen.GameLauncher.Models
{
    using Core.UI.Common.Enums;
    using Core.UI.Common.Models;
    using Properties;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using IXVEVO.Omen.Core.UI.Common;
    using IXVEVO.Omen.Core.Utilities;


    /// <summary>
    /// Game Categorized List
    /// </summary>
    internal class GameCategorizedList : IGameCategorizedList
    {
        private const string GROUP_SETTING_KEY_NAME = "GameGroup";
        private readonly GameGroupingAlgo _gameGroupingAlgo;
        private GameGroup _gameGroup;
        private bool _isRegistryCalled;
        private ListType _currentSeeAllListId;
        /// <summary>
        /// Headers of the built-in sections. Sections with any other header, compared ignoring
        /// case, are removed on every AddOrUpdateCustomList call.
        /// </summary>
        private readonly List<string> _defaultListHeaders = new List<string>
        {
            Resources.FAVORITES,
            Resources.MyGames,
            Resources.GFNFreeToPlayHeader,
            Resources.GFNFullCatalogHeader
        };

        /// <summary>
        /// Game Categorized List
        /// </summary>
        public GameCategorizedList()
        {
            _gameGroupingAlgo = new GameGroupingAlgo();
        }

        /// <summary>
        /// Get Group Info From Registry
        /// </summary>
        /// <returns></returns>
        private GameGroup GetGroupInfoFromRegistry()
        {
            // The success flag is ignored; a missing setting leaves the string null, which then
            // fails the parse below.
            OmenCommandCenterRegistry.TryGetValueFromSettings(GROUP_SETTING_KEY_NAME, out string sortEnumString);

            // The parse ignores case, and any value it cannot parse falls back to Default.
            if (System.Enum.TryParse(sortEnumString, true, out GameGroup sortEnum))
            {
                return sortEnum;
            }

            return GameGroup.Default;
        }

        /// <summary>
        /// Create Or Update Group Info To Registry
        /// </summary>
        /// <param name="sortGroup"></param>
        public void CreateOrUpdateGroupInfoToRegistry(string sortGroup)
        {
            // Stores the string exactly as given, without checking that it names a GameGroup;
            // GetGroupInfoFromRegistry later turns an invalid value into Default.
            OmenCommandCenterRegistry.TrySetValueToSettings(GROUP_SETTING_KEY_NAME, sortGroup);
        }

        /// <summary>
        /// Add Or Update Custom List
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sourceList"></param>
        /// <param name="localizedHeader"></param>
        /// <param name="categorizedGameList"></param>
        /// <param name="gameGroup"></param>
        public void AddOrUpdateCustomList(ListType id, ListCollectionView sourceList, string localizedHeader, ObservableCollection<ExpandableListGroup> categorizedGameList, GameGroup gameGroup)
        {
            // Custom sections are copied to a separate list first, so the removal loop never
            // changes the collection it is enumerating.
            List<ExpandableListGroup> customGameGroupHeaders = categorizedGameList.Where(x => !_defaultListHeaders.Contains(x.ListHeader, System.StringComparer.OrdinalIgnoreCase)).ToList();
            foreach (ExpandableListGroup group in customGameGroupHeaders)
            {
                categorizedGameList.Remove(group);
            }

            Dictionary<string, ObservableCollection<MyGame>> groupList = _gameGroupingAlgo.GroupedGames(sourceList, gameGroup);

            foreach (KeyValuePair<string, ObservableCollection<MyGame>> keyValuePair in groupList)
            {
                // With Default grouping, each group takes the caller's localized header; otherwise
                // the group key itself becomes the header. Recall visibility is on only for the
                // two GFN list types.
                ExpandableListGroup expandableListGroup = new ExpandableListGroup
                {
                    ListHeader = gameGroup.Equals(GameGroup.Default) ? localizedHeader : keyValuePair.Key,
                    GroupList = CollectionViewSource.GetDefaultView(keyValuePair.Value) as ListCollectionView,
                    Id = id,
                    Group = keyValuePair.Key,
                    GFNRecallVisibility = id.Equals(ListType.GFNFullCatalog) || id.Equals(ListType.GFNFreeToPlay)
                                        ? Visibility.Visible
                                        : Visibility.Collapsed
                };
                // The see-all lock is applied once: the first group with that id gets LockToggle,
                // and the stored id is reset to None.
                if (expandableListGroup.Id == _currentSeeAllListId)
                {
                    expandableListGroup.LockToggle = true;
                    _currentSeeAllListId = ListType.None;
                }
                // Contains relies on ExpandableListGroup equality. A missing group is inserted,
                // with Favorites at the top and every other group at the end.
                if (!categorizedGameList.Contains(expandableListGroup))
                {
                    if (expandableListGroup.Id == ListType.Favorites)
                    {
                        categorizedGameList.Insert(0, expandableListGroup);
                    }
                    else
                    {
                        categorizedGameList.Add(expandableListGroup);
                    }
                    expandableListGroup.GroupList.Refresh();
                }
                else
                {
                    // For an existing section, only the first entry with the same Id receives the
                    // new view and is refreshed; the newly built group object is discarded.
                    for (int i = 0; i < categorizedGameList.Count; i++)
                    {
                        if (expandableListGroup.Id == categorizedGameList[i].Id)
                        {
                            categorizedGameList[i].GroupList = expandableListGroup.GroupList;
                            categorizedGameList[i].GroupList.Refresh();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get Group Info
        /// </summary>
        /// <returns></returns>
        public GameGroup GetGroupInfo()
        {
            // Settings are read only on the first call, and later calls return the cached value
            // even if the stored setting changes. If SetGroupInfo runs before this first call, the
            // value read here replaces it.
            if (!_isRegistryCalled)
            {
                _isRegistryCalled = true;
                _gameGroup = GetGroupInfoFromRegistry();
            }

            return _gameGroup;
        }

        /// <summary>
        /// Set Group Info
        /// </summary>
        /// <param name="gameGroup"></param>
        /// <returns></returns>
        public GameGroup SetGroupInfo(GameGroup gameGroup)
        {
            // Updates only the cached value; saving it needs a separate
            // CreateOrUpdateGroupInfoToRegistry call.
            return _gameGroup = gameGroup;
        }
    }
}
