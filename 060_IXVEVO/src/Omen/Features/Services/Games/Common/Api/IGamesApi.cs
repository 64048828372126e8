/*
 * Contract for the cloud game lookup, the GeForce Now game list and game metadata retrieval by id.
 */
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Common.Api
{
    public interface IGamesApi
    {
        Task<GamesResponse> LookupGamesWithCloud(List<App> gameList);
        Task<List<App>> GetGeForceNowGamesWithCloud();
        Task<List<GameData>> GetGamesMetadata(List<string> gameIds);
    }
}
