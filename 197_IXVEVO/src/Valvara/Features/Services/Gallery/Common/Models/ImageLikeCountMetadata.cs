/*
 * Adds a like count and the current like status to the updated_at timestamp inherited from
 * BaseMetadata.
 */
using System;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class ImageLikeCountMetadata : BaseMetadata
    {
        [Newtonsoft.Json.JsonProperty("likeCount")]
        public long LikeCount { get; set; }

        [Newtonsoft.Json.JsonProperty("likeStatus")]
        public bool LikeStatus { get; set; }
    }
}
