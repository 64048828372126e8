/*
 * Generic page of JSON results: the Data list, a has-next-page flag and a last-evaluated-key
 * string; Data and the key start empty rather than null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class BaseMetadataV2<T>
    {
        [JsonProperty("has-next-page")]
        public bool HasNextPage { get; set; }
        [JsonProperty("last-evaluated-key")]
        public string LastEvaluatedKey { get; set; } = "";
        [JsonProperty("data")]
        public List<T> Data { get; set; } = new List<T>();
    }
}
