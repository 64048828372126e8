/*
 * Holds a user's ID, consumed upload quota and a list of image items with their actions, plus the
 * inherited updated_at; the list starts empty.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class ImageMetadata : BaseMetadata
    {
        [JsonProperty("uploadConsumedQuota")]
        public long uploadConsumedQuota { get; set; }                          
        [JsonProperty("userId")]
        public string UserId { get; set; } = string.Empty;                   
        [JsonProperty("images")]
        public List<ImageActions> Images { get; set; } = new List<ImageActions>();
    }
}
