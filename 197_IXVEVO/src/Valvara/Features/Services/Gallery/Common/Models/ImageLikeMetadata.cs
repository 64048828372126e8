/*
 * Like data for one item: its ID, author and like count, plus the inherited updated_at value; a
 * dynamic image content page holds a list of these.
 */
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using System;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class ImageLikeMetadata : BaseMetadata
    {
        [Newtonsoft.Json.JsonProperty("likeCount")]
        public long LikeCount { get; set; }

        [Newtonsoft.Json.JsonProperty("item-id")]
        public string ItemId { get; set; } = string.Empty;

        [Newtonsoft.Json.JsonProperty("author")]
        public string Author { get; set; } = string.Empty;
    }
}
