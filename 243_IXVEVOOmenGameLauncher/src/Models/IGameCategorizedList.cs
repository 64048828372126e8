/*
 * Contract for reading and setting the GameGroup choice, recording a sort group string, and adding
 * or updating a list with a localized header inside a collection of ExpandableListGroup items.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using System.Collections.ObjectModel;
using System.Windows.Data;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.GameLauncher.Models;

public interface IGameCategorizedList
{
    GameGroup GetGroupInfo();
    GameGroup SetGroupInfo(GameGroup gameGroup);
    void CreateOrUpdateGroupInfoToRegistry(string sortGroup);
    /// <summary>
    /// MyGamesWidget passes its own CategorizedGameList here, then sorts each group in it.
    /// </summary>
    void AddOrUpdateCustomList(ListType id, ListCollectionView sourceList,
        string localizedHeader,
        ObservableCollection<ExpandableListGroup> categorizedGameList, GameGroup gameGroup);
}
