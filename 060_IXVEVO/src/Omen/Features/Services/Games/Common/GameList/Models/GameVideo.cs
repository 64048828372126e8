/*
 * Immutable video URL and info pair, filled by Newtonsoft through its constructor.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public sealed class GameVideo
    {
        public GameVideo(string url, string info)
        {
            Url = url;
            Info = info;
        }
        [JsonProperty("url")]
        public string Url { get; }
        [JsonProperty("info")]
        public string Info { get; }
    }
}
