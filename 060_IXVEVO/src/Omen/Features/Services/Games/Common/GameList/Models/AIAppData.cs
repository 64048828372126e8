/*
 * Immutable metadata id and state pair; Newtonsoft fills it through the constructor, matching
 * parameter names to JSON keys.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public sealed class AIAppData
    {
        public AIAppData(string metadataID, string state)
        {
            MetadataID = metadataID;
            State = state;
        }

        [JsonProperty("metadataid")]
        public string MetadataID { get; }
        [JsonProperty("state")]
        public string State { get; }


    }
}
