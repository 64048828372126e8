/*
 * A named group of spec entries read from "tech_specs". The property has the same name as its
 * element type.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public sealed class TechnicalSpecifications
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("tech_specs")]
        public IEnumerable<TechnicalSpecificationDetail> TechnicalSpecificationDetail { get; set; }
    }
}
