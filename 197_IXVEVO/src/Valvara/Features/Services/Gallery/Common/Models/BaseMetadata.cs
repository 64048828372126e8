/*
 * Base for the metadata models; UpdatedAt stays -1 when the JSON omits updated_at.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class BaseMetadata
    {
        [JsonProperty("updated_at")]
        public long UpdatedAt { get; set; } = -1;  
    }
}
