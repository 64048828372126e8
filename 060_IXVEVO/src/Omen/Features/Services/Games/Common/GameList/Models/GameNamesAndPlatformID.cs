/*
 * Pairs a game name with its platform-specific game id, serialized as "gameName" and
 * "platformGameID".
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public class GameNamesAndPlatformID
    {
        [JsonProperty("gameName")]
        public string GameName { get; set; }

        [JsonProperty("platformGameID")]
        public string PlatformGameID { get; set; }
    }
}
