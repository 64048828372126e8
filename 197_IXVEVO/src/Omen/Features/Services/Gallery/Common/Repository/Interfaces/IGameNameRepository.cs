using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces
{
    /// <summary>
    /// Storage contract for the game name list used in uploads.
    /// </summary>
    public interface IGameNameRepository
    {
        /// <summary>
        /// Persists the game name list to the DB
        /// </summary>
        /// <param name="GameNameList"> MODEL object of GameName that is going to be persisted</param>
        /// <returns>Return true if the object is successfully persisted otherwise false</returns>
        bool AddGameNameLists(List<Game> gameNameList);

        /// <summary>
        /// Adds new Game Name object to the DB
        /// </summary>
        /// <param name="GameName"> MODEL object of GameName that is going to be persisted</param>
        /// <returns>Return true if the object is successfully persisted otherwise false</returns>
        bool AddGameNameList(Game gameName);
    }
}
