/*
 * Immutable URL and type pair, filled by Newtonsoft through its constructor.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public class GameLink
    {
        public GameLink(string url, string type)
        {
            Url = url;
            Type = type;
        }

        [JsonProperty("url")]
        public string Url { get; }
        [JsonProperty("type")]
        public string Type { get; }
    }

}
