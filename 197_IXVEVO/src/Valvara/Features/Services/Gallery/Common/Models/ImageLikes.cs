/*
 * Maps a single like value, carried as a string, from JSON.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class ImageLikes
    {
        [JsonProperty("like")]
        public string likeAction { get; set; }
    }
}
