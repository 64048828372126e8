/*
 * Holds one game entry, an id and a display name, set once by the constructor and serialized to
 * JSON as gameId and gameName.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Background.GameAwaenessBg.Models
{
    [Serializable]
    internal class PopularGame
    {
        public PopularGame(string gameId, string gameName)
        {
            GameId = gameId;
            GameName = gameName;
        }

        [JsonProperty("gameId")]
        public string GameId { get; }
        [JsonProperty("gameName")]
        public string GameName { get; }
    }
}
