/*
 * Rating codes and content descriptions as two separate string sequences; both are null unless
 * set.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public sealed class ESRB
    {
        [JsonProperty("ratings")]
        public IEnumerable<string> Ratings { get; set; }

        [JsonProperty("descriptions")]
        public IEnumerable<string> Descriptions { get; set; }
    }
}
