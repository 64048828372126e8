using IXVEVO.Omen.ImageGalleryCommonLib.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Repository.Interfaces
{
    /// <summary>
    /// Interface for gameNames repository.
    /// </summary>
    public interface IGameNameRepository
    {
        /// <summary>
        /// Add the gameNames.
        /// </summary>
        /// <param name="gameNameList">Game Name Model.</param>
        /// <returns>True if data has added to the gameName table.</returns>
        bool AddGameNameLists(List<Game> gameNameList);

        /// <summary>
        /// Add the gameNames.
        /// </summary>
        /// <param name="gameName">Game Name Model.</param>
        /// <returns>True if data has added to the gameName table.</returns>
        bool AddGameNameList(Game gameName);
    }
}
