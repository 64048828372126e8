/*
 * Maps an _id string and a Tags dictionary of string keys to string values; both start empty
 * instead of null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class ImageTags
    {
        [JsonProperty("Tags")]
        public Dictionary<string,string> Tags { get; set; } = new Dictionary<string,string>();
        [JsonProperty("_id")]
        public string _id { get; set; } = string.Empty;    
    }
}
