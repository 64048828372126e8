/*
 * Links a game to an external source and id, which default to empty strings rather than null.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList
{

    [Serializable]
    public class GameExtendedData
    {
        [JsonProperty("source")]
        public string Source { get; set; } = string.Empty;

        [JsonProperty("id")]
        public string Id { get; set; } = string.Empty;

        [JsonProperty("additionalInformation")]
        public GameAdditionalInformation AdditionalInformation { get; set; }
    }
}
