using System.Collections.Generic;
using System.Threading.Tasks;
using IXVEVO.Valvara.GamesCommonLib.GameList;

namespace IXVEVO.Valvara.GamesCommonLib.Api
{
    public interface IGamesApi
    {
        Task<GamesResponse> LookupGamesWithCloud(List<App> gameList);
        Task<List<GameData>> GetGamesMetadata(List<string> gameIds);
    }
}
