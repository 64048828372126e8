/*
 * Implements IGamesApi by building a stack-specific secret from configuration fragments. The
 * secret is wrapped in a BasicAuthorizationProvider and passed to the matching static CloudAPI
 * call. The store's CurrentStack selects the fragments, and the store also supplies the login
 * flag.
 */
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using System.Collections.Generic;
using System.Security;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Common.Api
{
    public class GamesApi : IGamesApi
    {
        /// <summary>
        /// Read on every call, so a change to CurrentStack affects the next secret that is built.
        /// </summary>
        private readonly IOCCCommonStore _store;

        public GamesApi() : this(new OCCCommonStore())
        {
        }
        
        /// <summary>
        /// Lets a different IOCCCommonStore be injected instead of the OCCCommonStore the public
        /// constructor creates.
        /// </summary>
        internal GamesApi(IOCCCommonStore oCCCommonStore)
        {
            _store = oCCCommonStore;
        }

        /// <summary>
        /// A cloud lookup for games that, depending on the routing, may use an API to perform the game name to id lookup (sanitization).
        /// </summary>
        public Task<GamesResponse> LookupGamesWithCloud(List<App> gameList)
        {
            var secret = GetGamesSecret();
            return CloudAPI.PostAppListToGetGameList(gameList, new BasicAuthorizationProvider(secret));
        }

        public Task<List<GameData>> GetGamesMetadata(List<string> gameIds)
        {
            // Three GameData fragments for the current stack are combined by CryptUtil.GetSecret
            // into one SecureString.
            var secret = CryptUtil.GetSecret(new List<string> { GamesApiConfig.GameDataA(_store.CurrentStack), GamesApiConfig.GameDataB(_store.CurrentStack), GamesApiConfig.GameDataC(_store.CurrentStack) });
            return CloudAPI.GetGamesMetadata(gameIds, new BasicAuthorizationProvider(secret));
        }
        
        internal bool IsUserLoggedIn()
        {
            return _store.IsUnifiedLoggedIn;
        }

        public Task<List<GameList.App>> GetGeForceNowGamesWithCloud()
        {
            return CloudAPI.GetGeForceNowGamesListAsync(new BasicAuthorizationProvider(GetGamesSecret()));
        }

        /// <summary>
        /// Combines two fragments, one from LoginManager and one from GamesApiConfig, both keyed by
        /// CurrentStack; the lookup and GeForce Now calls share this secret.
        /// </summary>
        private SecureString GetGamesSecret()
        {
            return CryptUtil.GetSecret(new List<string> {
                LoginManager.GamesLookupA(_store.CurrentStack),
                GamesApiConfig.GamesLookupC(_store.CurrentStack)});
        }
    }
}
