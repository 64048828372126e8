/*
 * A paged JSON list of games; unlike the generic page model, no property has a default, so omitted
 * keys leave null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class GameNameMetaData
    {
        [JsonProperty("has-next-page")]
        public bool HasNextPage { get; set; }
        [JsonProperty("last-evaluated-key")]
        public string LastEvaluatedKey { get; set; }
        [JsonProperty("data")]
        public List<GameProperties> Games { get; set; }
    }
}
