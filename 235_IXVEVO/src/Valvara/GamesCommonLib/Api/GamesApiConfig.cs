/*
 * Holds per-server-stack settings for the games cloud calls: the asset base used to build game
 * asset URLs and the secret parts that GamesApi combines. All members are static and read the
 * stack from one OCCCommonStore created when the type is first used. Dev and Staging get
 * non-production values, while Production, Radium and any other stack fall back to the production
 * value.
 */
using System.Text;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.GamesCommonLib.Api
{
    public class GamesApiConfig
    {
        /// <summary>
        /// One store instance is shared by every static member here.
        /// </summary>
        private static readonly IOCCCommonStore store = new OCCCommonStore();
        public static void SetGameAssetUrl(string url) => store.MetadataAssetBaseUrl = url;

        /// <summary>
        /// Uses the stack's base, then the path with leading slashes trimmed, then every "../"
        /// removed from the whole string. For example, "/a/../b.png" on Production gives the
        /// production base followed by "a/b.png".
        /// </summary>
        public static string GameAssetUrl(string path)
        {
            var url = new StringBuilder();

            if (store.CurrentStack == ServerStack.Dev || store.CurrentStack == ServerStack.Staging)
            {
                url.Append("https://staging-content.assets.example/mygames/"); //hardcoded staging bucket for now
            }
            else
            {
                url.Append("https://content.assets.example/mygames/");
            }

            url.Append(path.TrimStart('/'))
                .Replace("../", "");
            return url.ToString();
        }

        /// <summary>
        /// Dev and Staging each have their own value; Radium and unrecognised stacks share the
        /// Production value.
        /// </summary>
        public static string GamesLookupC(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev      : return "GAMES_LOOKUP_C_DEV_PLACEHOLDER";
                case ServerStack.Staging  : return "GAMES_LOOKUP_C_STAGING_PLACEHOLDER";
                case ServerStack.Production     : return "GAMES_LOOKUP_C_PROD_PLACEHOLDER";
                case ServerStack.Radium   : return "GAMES_LOOKUP_C_PROD_PLACEHOLDER";
                default                   : return "GAMES_LOOKUP_C_PROD_PLACEHOLDER";
            }
        }

        /// <summary>
        /// Dev and Staging share one value, while Production, Radium and the default share another.
        /// GameDataB and GameDataC follow the same mapping.
        /// </summary>
        internal static string GameDataA(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev: return "GAME_DATA_A_TEST_PLACEHOLDER";
                case ServerStack.Staging: return "GAME_DATA_A_TEST_PLACEHOLDER";
                case ServerStack.Production: return "GAME_DATA_A_PROD_PLACEHOLDER";
                case ServerStack.Radium: return "GAME_DATA_A_PROD_PLACEHOLDER";
                default: return "GAME_DATA_A_PROD_PLACEHOLDER";
            }
        }

        internal static string GameDataB(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev: return "GAME_DATA_B_TEST_PLACEHOLDER";
                case ServerStack.Staging: return "GAME_DATA_B_TEST_PLACEHOLDER";
                case ServerStack.Production: return "GAME_DATA_B_PROD_PLACEHOLDER";
                case ServerStack.Radium: return "GAME_DATA_B_PROD_PLACEHOLDER";
                default: return "GAME_DATA_B_PROD_PLACEHOLDER";
            }
        }

        internal static string GameDataC(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev: return "GAME_DATA_C_TEST_PLACEHOLDER";
                case ServerStack.Staging: return "GAME_DATA_C_TEST_PLACEHOLDER";
                case ServerStack.Production: return "GAME_DATA_C_PROD_PLACEHOLDER";
                case ServerStack.Radium: return "GAME_DATA_C_PROD_PLACEHOLDER";
                default: return "GAME_DATA_C_PROD_PLACEHOLDER";
            }
        }
    }
}
