/*
 * Games feed response: a base URL plus a list of App entries, both initialized so they are never
 * null on construction.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList
{

    [System.Serializable]
    public class GamesResponse
    {
        [JsonProperty("gameInfoBaseUrl")]
        public string BaseUrl { get; set; } = string.Empty;

        [JsonProperty("games")]
        public List<App> GamesList { get; set; } = new List<App>();

    }
}
