/*
 * Extends GameData with per-store identifiers, in two groups: platform ids and platform game ids.
 * The attributes give no name, so each JSON key is the property name itself, for example
 * "SteamId". Nulls are left out when writing.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public class GameDataWithPlatformList : GameData
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SteamId { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string EpicId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string OriginId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string UbisoftId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string EAGamesId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string WeGameId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string MicrosoftId { get; set; }

        /// <summary>
        /// Has no attribute, so it still serializes under "SteamGameId" but is written even when
        /// null, unlike its neighbours.
        /// </summary>
        public string SteamGameId { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string EpicGameId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string OriginGameId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string UbisoftGameId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string EAGamesGameId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string WeGameGameId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string MicrosoftGameId { get; set; }

        /// <summary>
        /// Falls back to the default object text, the type name, when GameTitle is null.
        /// </summary>
        public override string ToString() => GameTitle ?? base.ToString();
    }
}
