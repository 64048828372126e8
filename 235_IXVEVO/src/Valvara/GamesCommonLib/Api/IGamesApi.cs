/*
 * Contract for the two cloud game calls: check which apps are games, and fetch metadata for game
 * IDs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IXVEVO.Omen.GamesCommonLib.GameList;

namespace IXVEVO.Omen.GamesCommonLib.Api
{
    public interface IGamesApi
    {
        Task<GamesResponse> LookupGamesWithCloud(List<App> gameList);
        Task<List<GameData>> GetGamesMetadata(List<string> gameIds);
    }
}
