/*
 * Pairs an item ID with an array of action strings; the array is null when absent.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class ImageActions
    {
        [JsonProperty("actions")]
        public string[] ActionType { get; set; }

        [JsonProperty("itemId")]
        public string ID { get; set; } = string.Empty;
    }
}
