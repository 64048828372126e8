/*
 * Maps a user's upload record: ID, consumed quota and created-at and updated-at numbers; the quota
 * property is virtual, so a subclass can override it.
 */
using System;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class OmenUserUploadInfo
    {
        [JsonProperty("uploadConsumedQuota")]
        public virtual long uploadConsumedQuota { get; set; }

        [JsonProperty("created-at")]
        public long createdAt { get; set; }

        [JsonProperty("updated-at")]
        public long updatedAt { get; set; }

        [JsonProperty("id")]
        public string id { get; set; } = string.Empty; 
    }
}
