using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using System;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Games.Common.Api
{
    public class GamesApiConfig
    {
        private static readonly IOCCCommonStore _store = new OCCCommonStore();
        
        /// <summary>
        /// Only absolute asset URLs whose host matches one of these names, ignoring case, are
        /// returned as given.
        /// </summary>
        private static readonly string[] _whitelistedHosts = new string[]
        {
            "img.nvidiagrid.net", 
            "s3.amazonaws.com",
            // As a safety measure, to ensure that we can never use only http, 
            // hard code the whitelist here instead of using the provided link from the api
            "content.gamestream-assets.example" 
        };
        public static void SetGameAssetUrl(string url)
        {
            _store.MetadataAssetBaseUrl = url;
        }
        private static bool IsHostWhitelisted(string host) => _whitelistedHosts.Any(h => h.Equals(host, StringComparison.OrdinalIgnoreCase));
        
        // This function is used in two cases:
        // 1.Some images of game include a complete URL. They include for example a host and protocol, for example https://img.nvidiagrid.net/some/url/image.png
        // 2.Some images of game include a relative URL without host and protocol like ../../assets/Games/Wolfenstein: Cyberpilot/Wolfenstein Cyberpilot.png
        // Check if host is whitelisted while in the first case, if it is whitelisted then render the image else use relative url to render the image.
        public static string GameAssetUrl(string path)
        {           
            string url;
            // Any path starting with "http", including "https", is treated as absolute.
            if (path.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                url = string.Empty;
                try
                {
                    var uri = new Uri(path);
                    if (IsHostWhitelisted(uri.Host))
                    {                     
                        url = path;
                    }
                }
                catch (Exception ex)
                {
                    nameof(GameAssetUrl).LogException(ex, $"Error while getting url for GameAssetUrl Path {path}");
                }
            }
            else
            {
                 // Only the Dev and Staging stacks use the host with the "staging-" prefix; every other
                 // stack gets the host without the prefix.
                 var baseUrl = _store.CurrentStack == ServerStack.Dev || _store.CurrentStack == ServerStack.Staging ? "staging-" : string.Empty;
                 url = $"https://{baseUrl}content.gamestream-assets.example/mygames/{path.TrimStart('/')}";

                // Example: "../../assets/a.png" becomes ".../mygames/assets/a.png", because every
                // "../" is removed after the URL is built.
                url = url.Replace("../", "");
            }

            return url;
        }

        #region GameCloud Endpoint Secret values

        /// <summary>
        /// Dev and Stage share one value; China and any unlisted stack fall through to the
        /// production value.
        /// </summary>
        public static string GameDataA(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev:
                case ServerStack.Staging:
                    return "<GAME_DATA_A_NONPROD_SECRET>";
                case ServerStack.China:
                default:
                    return "<GAME_DATA_A_PROD_SECRET>";
            }
        }

        public static string GameDataB(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev:
                case ServerStack.Staging:
                    return "<GAME_DATA_B_NONPROD_SECRET>";
                case ServerStack.China:
                default:
                    return "<GAME_DATA_B_PROD_SECRET>";
            }
        }

        public static string GameDataC(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev:
                case ServerStack.Staging:
                    return "<GAME_DATA_C_NONPROD_SECRET>";
                case ServerStack.China:
                default:
                    return "<GAME_DATA_C_PROD_SECRET>";
            }
        }

        #endregion GameCloud Endpoint Secret values

        #region Games Lookup Endpoint Secret values

        /// <summary>
        /// Unlike the GameData parts, Dev and Stage each have their own value here.
        /// </summary>
        public static string GamesLookupC(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev:
                    return "<GAMES_LOOKUP_C_DEV_SECRET>";
                case ServerStack.Staging:
                    return "<GAMES_LOOKUP_C_STAGE_SECRET>";
                case ServerStack.China:
                default:
                    return "<GAMES_LOOKUP_C_PROD_SECRET>";
            }
        }

        #endregion Games Lookup Endpoint Secret values
    }
}
