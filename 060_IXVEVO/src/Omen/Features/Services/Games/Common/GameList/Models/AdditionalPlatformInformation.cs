/*
 * Per-platform extra data for a game: platform name and id, game id, cover image and a free-form
 * string dictionary. Every property uses NullValueHandling.Ignore, so null values are left out
 * when writing JSON, and JSON nulls are skipped on reading, which leaves the property at its
 * current value.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public class AdditionalPlatformInformation
    {
        [JsonProperty("platform", NullValueHandling = NullValueHandling.Ignore)]
        public string Platform { get; set; }

        [JsonProperty("platformId", NullValueHandling = NullValueHandling.Ignore)]
        public string PlatformId { get; set; }

        [JsonProperty("gameId", NullValueHandling = NullValueHandling.Ignore)]
        public string GameId { get; set; }

        [JsonProperty("coverImage", NullValueHandling = NullValueHandling.Ignore)]
        public string CoverImage { get; set; }

        [JsonProperty("additionalInfo", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, string> AdditionalInfo { get; set; }

    }
}
