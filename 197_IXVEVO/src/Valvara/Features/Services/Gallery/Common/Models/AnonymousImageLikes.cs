/*
 * Maps a like value, kept as a string, together with a numeric timestamp from JSON.
 */
using System;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class AnonymousImageLikes
    {
        [JsonProperty("like")]
        public string IsLike { get; set; }

        [JsonProperty("timestamp")]
        public long TimeStamp { get; set; }
    }
}
