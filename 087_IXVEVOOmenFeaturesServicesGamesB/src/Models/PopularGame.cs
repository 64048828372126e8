/*
 * Serializable pair of a game ID and a game name. Both are read-only and set only by the
 * constructor.
 */
using System;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    class PopularGame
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
