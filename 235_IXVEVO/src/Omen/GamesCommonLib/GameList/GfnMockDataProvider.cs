/*
 * Supplies canned cloud-game lists as App objects from two sources: a hard-coded list of
 * GfnGameData records and a JSON document embedded in the assembly. Both sources are mapped the
 * same way, as cloud games of type "game" whose LaunchString is a web URL carrying the game ID.
 * The JSON is read and parsed on the first access to MockedJsonGamesAsApps and cached in a static
 * field for later calls.
 */
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.GamesCommonLib.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace IXVEVO.Omen.GamesCommonLib.GameList
{
    public class GfnMockDataProvider
    {
        public const string MOCKED_GFN_ID = "Mocked_GFN";

        /// <summary>
        /// An explicit index ranks entries within each free-to-play group: the first eight free
        /// entries and the next eight paid ones are each numbered 1 to 8, and the rest fall back to
        /// the constructor default.
        /// </summary>
        private static readonly List<GfnGameData> _gfnGames = new List<GfnGameData>()
        {
            new GfnGameData("Fortnite", "46bfab06-d864-465d-9e56-2d9e45cdee0a", true, 1),
            new GfnGameData("Genshin Impact", "64cc9e92-6ad6-49b9-a335-8a579ba7b434", true, 2),
            new GfnGameData("Apex Legends\u2122", "cb2b1b5f-54ba-45fd-9839-96bbfe1376cd", true, 3),
            new GfnGameData("League of Legends", "b0de5dff-cf36-4d97-9688-964a192bc400", true, 4),
            new GfnGameData("LOST ARK\u2122", "a7e571c0-89ab-4dd6-bf8b-e8ea5068c099", true, 5),
            new GfnGameData("Rocket League\u00ae", "9bcbf5b4-c460-4091-931c-a5a2a1fd9cc2", true, 6),
            new GfnGameData("Destiny 2", "d1768dc1-b451-449a-8f7f-cf5b20f98f6f", true, 7),
            new GfnGameData("Counter-Strike: Global Offensive", "dcff9c03-5971-4992-ab7d-0f655ef0bfe2", true, 8),
            new GfnGameData("Cyberpunk 2077\u00ae", "e5fc8a96-2cda-49ef-bd13-513bdc68045b", false, 1),
            new GfnGameData("Rust", "ef34a057-8ff1-4129-9e9b-387e67cecda5", false, 2),
            new GfnGameData("ARK: Survival Evolved", "7479a1d8-1303-4ece-9573-1bdc5815b9dd", false, 3),
            new GfnGameData("Dead by Daylight", "9cca0ab8-6f62-42ee-8ef3-46fcddc09140", false, 4),
            new GfnGameData("Tom Clancy's Rainbow Six\u00ae Siege", "1dd07d47-6601-42f7-80e9-e4d8db08ea1b", false, 5),
            new GfnGameData("Assassin\u2019s Creed\u00ae: Valhalla", "4ac47546-4023-4ae7-98d1-60c98c9db752", false, 6),
            new GfnGameData("The Witcher\u00ae 3: Wild Hunt", "23346751-e1e5-40c6-8899-ec3fe6962e3a", false, 7),
            new GfnGameData("New World", "30947855-0c32-4cbb-9d68-869335361044", false, 8),
            new GfnGameData("Dota 2\u00ae", "432ddb0d-1f56-4546-ba6e-2091e615c1fc", true),
            new GfnGameData("War Thunder", "956b4ff0-4fa7-43ca-a565-a552723977bb", true),
            new GfnGameData("Wolcen: Lords of Mayhem", "d8eb7470-9d43-472c-aa49-125f5c3111d4"),
            new GfnGameData("Half-Life\u00ae 2", "e5bd86f0-3f67-4bec-a505-d1315f3c0d50"),
            new GfnGameData("Thief", "353ebd14-d0ce-49db-be91-86e857f0e5eb"),
        };

        /// <summary>
        /// Returns the shared static list itself, so a caller that modifies it changes it for every
        /// later caller.
        /// </summary>
        public static List<GfnGameData> MockedGfnGames => _gfnGames;

        /// <summary>
        /// Builds a fresh list of new App objects on every access; PopularGameIndex is not copied,
        /// so these apps keep App's default of 999 whatever index the record holds.
        /// </summary>
        public static List<App> MockedGfnGamesAsApps => _gfnGames.ConvertAll(x => new App
        {
            ID = x.GfnGameId,
            FriendlyName = x.GameName,
            NodeType = NodeType.cloudGame,
            AppType = "game",
            IsFreeToPlay = x.IsFreeToPlay,
            Launcher = Platform.geforcenow,
            LaunchString = $"https://play.geforcenow.com/games?game-id={x.GfnGameId}"
        });


        /// <summary>
        /// The resource must be embedded under exactly this namespace-qualified name for the lookup
        /// below to find it.
        /// </summary>
        private const string GFN_GAMES_JSON_FILE_NAME = "IXVEVO.Omen.GamesCommonLib.GameList.Data.gfn-games.json";

        private static GfnGameDataJson _gfnGameDataJson = null;
        private static GfnGameDataJson GfnGamesJsonData
        {
            get
            {
                // Lazy load: once the cache is filled, later reads return it without opening the
                // resource again.
                if (_gfnGameDataJson == null)
                {
                    _gfnGameDataJson = new GfnGameDataJson();
                    var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                    using (Stream fileStream = assembly.GetManifestResourceStream(GFN_GAMES_JSON_FILE_NAME))
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    {
                        // Reads the whole resource as text and lets Json.NET build the object
                        // graph from it.
                        _gfnGameDataJson = JsonConvert.DeserializeObject<GfnGameDataJson>(streamReader.ReadToEnd());
                    }
                }

                return _gfnGameDataJson;
            }
        }

        /// <summary>
        /// An item counts as free to play when its genre list contains the exact tag FREE_TO_PLAY,
        /// and the comparison is case-sensitive.
        /// </summary>
        public static List<App> MockedJsonGamesAsApps => GfnGamesJsonData.Apps.Items.ConvertAll(x => new App
        {
            ID = x.Id,
            FriendlyName = x.Title,
            NodeType = NodeType.cloudGame,
            AppType = "game",
            IsFreeToPlay = x.Genres.Exists(y => y == "FREE_TO_PLAY"),
            Launcher = Platform.geforcenow,
            LaunchString = $"https://play.geforcenow.com/games?game-id={x.Id}"
        });
    }
}
