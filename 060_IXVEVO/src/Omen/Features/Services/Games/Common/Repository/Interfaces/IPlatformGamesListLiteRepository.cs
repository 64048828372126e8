/*
 * Contract for storing game records and per-user platform sync records: games are written in bulk,
 * read all at once and deleted by platform ID, while sync records are keyed by platform ID plus
 * user ID.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.Repository.Interfaces
{
    using System.Collections.Generic;
    using IXVEVO.Omen.Core.Utilities.Enums;
    using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;

    public interface IPlatformGamesListLiteRepository
    {
        void AddGameData(List<GameDataWithPlatformList> gamesData);

        IEnumerable<GameDataWithPlatformList> GetAllGames();

        int DeleteGameDataWithPlatformId(GamePlatformName platform, string platformId);

        /// <summary>
        /// isDeleteOnly lets a caller remove the matching sync record without writing the new one.
        /// </summary>
        bool AddOrUpdatePlatformSyncData(PlatformSyncData data, bool isDeleteOnly = false);

        PlatformSyncData GetPlatformSyncData(string platformId, string userId);

        IEnumerable<PlatformSyncData> GetAllPlatformSyncData(string userId);

        int DeletePlatformSyncData(string platformId, string userId);

    }
}
