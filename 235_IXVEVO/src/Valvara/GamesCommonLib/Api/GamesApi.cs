/*
 * Implements IGamesApi by forwarding to CloudAPI. Each call builds a SecureString from per-stack
 * secret parts for the store's current server stack. It then wraps that secret in a
 * BasicAuthorizationProvider with an empty second argument. The store comes from the internal
 * constructor or is newly created by the default one.
 */
using System.Collections.Generic;
using System.Security;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.GamesCommonLib.GameList;

namespace IXVEVO.Omen.GamesCommonLib.Api
{
    public class GamesApi : IGamesApi
    {
        private readonly IOCCCommonStore _store;

        public GamesApi() : this(new OCCCommonStore())
        { }

        internal GamesApi(IOCCCommonStore oCCCommonStore)
        {
            _store = oCCCommonStore;
        }

        public Task<GamesResponse> LookupGamesWithCloud(List<App> gameList)
        {
            // The lookup secret combines two parts, the first from LoginManager and the second
            // from GamesApiConfig, passed to GetSecret in that order.
            SecureString gamesLookupSecret =
                CryptUtil.GetSecret(new List<string>()
                {
                    LoginManager.GamesLookupA(_store.CurrentStack),
                    GamesApiConfig.GamesLookupC(_store.CurrentStack)
                });

            return CloudAPI.PostAppListToGetGameList(gameList, new BasicAuthorizationProvider(gamesLookupSecret, ""));
        }

        public Task<List<GameData>> GetGamesMetadata(List<string> gameIds)
        {
            // The metadata secret combines three GamesApiConfig parts for the current stack, in A,
            // B, C order.
            SecureString gamesMetadataSecret =
                CryptUtil.GetSecret(new List<string>()
                    {
                        GamesApiConfig.GameDataA(_store.CurrentStack),
                        GamesApiConfig.GameDataB(_store.CurrentStack),
                        GamesApiConfig.GameDataC(_store.CurrentStack)
                    });

                return CloudAPI.GetGamesMetadata(gameIds, new BasicAuthorizationProvider(gamesMetadataSecret, ""));
        }
        
        internal bool IsUserLoggedIn()
        {
            return _store.IsUnifiedLoggedIn;
        }
    }
}
