using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Features.Services.Games.Module.Enums;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    /// <summary>
    /// Game filtering chip type
    /// </summary>
    public enum GameFilteringChipType
    {
        /// <summary>
        /// Display Discover games (Recent, Updated...)
        /// </summary>
        Discover,
        /// <summary>
        /// Display game library games (Installed, Steam, Epic...)
        /// </summary>
        MyLibrary,
        /// <summary>
        /// Display offline GFN games
        /// </summary>
        GeForceNowAll,        
        /// <summary>
        /// Display GFN free to play games
        /// </summary>
        GeForceNowFreeToPlay,
        /// <summary>
        /// Display owned and GFN free to play games
        /// </summary>
        OwnedAndOnGeForceNow,
        /// <summary>
        /// Display installed games
        /// </summary>
        Installed,
        /// <summary>
        /// Display favorite games
        /// </summary>
        Favorites,
        /// <summary>
        /// Display OMEN AI enabled games
        /// </summary>
        OMENAI,
        /// <summary>
        /// Display none
        /// </summary>
        None
    }

    /// <summary>
    /// Interface for generating list of game filtering chips 
    /// </summary>
    public interface IGameFilteringChipList
    {
        /// <summary>
        /// Get the list of discover categories names
        /// </summary>
        IEnumerable<ListType> DiscoverCategories { get; }

        /// <summary>
        /// Generate the list of chip categories for the UI to display
        /// </summary>
        /// <param name="eligibleChips">The chips that can be displayed</param>
        /// <returns>The game filtering chips to display</returns>
        ObservableCollection<GameFilteringChip> GetGameFilteringChips(IDictionary<GameFilteringChipType, int> eligibleChips);
    }
}
