/*
 * Contract that splits a ListCollectionView of games into named groups for a GameGroup mode, and
 * gives the sub-group names for one game.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Collections.Generic;

namespace IXVEVO.Omen.GameLauncher.Models;

public interface IGameGroupingAlgo
{
    IDictionary<string, ObservableCollection<MyGame>> GroupedGames(ListCollectionView source_list,
        GameGroup gameGroup);
    List<string> GetSubGroups(MyGame game, GameGroup gameGroup);
}
