using Newtonsoft.Json;

namespace ImageGalleryCommonLib.Models
{
    /// <summary>
    /// Represents the consumed space details for a user in the context of image uploads.
    /// </summary>
    [System.Serializable]
    public class OmenUserUploadInfo
    {
        /// <summary>
        /// Gets or sets the consumed space in bytes by the user for image uploads.
        /// </summary>
        [JsonProperty("uploadConsumedQuota")]
        public virtual long uploadConsumedQuota { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of creation for the Omen user upload info record.
        /// </summary>
        [JsonProperty("created-at")]
        public long createdAt { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of the last update for the Omen user upload info record.
        /// </summary>
        [JsonProperty("updated-at")]
        public long updatedAt { get; set; }

        /// <summary>
        /// Gets or sets the ID of the Omen user upload info record.
        /// </summary>
        [JsonProperty("id")]
        public string id { get; set; } = string.Empty;
    }
}
