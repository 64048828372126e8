using IXVEVO.Omen.Core.UI.Common.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    /// <summary>
    /// An interface for game filter + grouping algorithm.
    /// </summary>
    public interface IGameGroupingAlgo
    {
        /// <summary>
        /// Grouping algorithm.
        /// </summary>
        /// <param name="source_list">unfiltered game collection</param>
        /// <param name="gameGroup">type of grouping algorithm</param>
        /// <returns>A map of sub groups to games list</returns>
        public IDictionary<string, ObservableCollection<MyGame>> GroupedGames(ListCollectionView source_list, GameGroup gameGroup);

        /// <summary>
        /// The name of the subgroups that the given game belongs to.
        /// </summary>
        /// <param name="game">a single game</param>
        /// <param name="gameGroup">type of grouping algorithm</param>
        public IReadOnlyList<string> GetSubGroups(MyGame game, GameGroup gameGroup);
    }
}
