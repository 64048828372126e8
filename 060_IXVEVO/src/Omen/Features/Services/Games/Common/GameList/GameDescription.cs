/*
 * An immutable text and region pair; with only a constructor and get-only properties, Newtonsoft
 * fills it through the constructor parameters "text" and "region".
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList
{
    [Serializable]
    public sealed class GameDescription
    {
        public GameDescription(string text, string region)
        {
            Text = text;
            Region = region;
        }

        [JsonProperty("text")]
        public string Text { get; }
        [JsonProperty("region")]
        public string Region { get; }

    }
}
