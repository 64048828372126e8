/*
 * One technical spec entry. Name has a setter, so it can change after construction, while Value
 * and Priority are fixed; all three are strings.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public sealed class TechnicalSpecificationDetail
    {
        public TechnicalSpecificationDetail(string name, string value, string priority)
        {
            Name = name;
            Value = value;
            Priority = priority;
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public string Value { get; }

        [JsonProperty("priority")]
        public string Priority { get; }
    }
}
