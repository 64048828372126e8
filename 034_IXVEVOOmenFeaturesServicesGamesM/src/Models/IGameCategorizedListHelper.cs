/*
 * A contract for keeping a collection of expandable list groups in step with game views.
 * MyGamesWidget calls AddOrUpdateCustomList with the default view of its list, then applies
 * sorting to each resulting group.
 */
using System.Collections.ObjectModel;
using System.Windows.Data;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public interface IGameCategorizedListHelper
    {
        public void AddOrUpdateCustomList(ListType id, ListCollectionView sourceList, string localizedHeader,
            ObservableCollection<ExpandableListGroup> categorizedGameList, GameGroup gameGroup, bool listVisibility = true);
        public void RemoveNonDefaultListHeaders(ObservableCollection<ExpandableListGroup> categorizedGameList);
    }
}
