using Newtonsoft.Json;


namespace ImageGalleryCommonLib.Models
{
    /// <summary>
    /// Represents a hash check response.
    /// </summary>
    [System.Serializable]
    public class HashCheck
    {
        /// <summary>
        /// Gets or sets the timestamp of the hash check.
        /// </summary>
        [JsonProperty("timestamp")]
        public long TimestampHashCheck { get; set; }

        /// <summary>
        /// Gets or sets the status of the hash check.
        /// </summary>
        [JsonProperty("status")]
        public string StatusHashCheck { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the actual hash value of the content.
        /// </summary>
        [JsonProperty("actual_hash")]
        public string Actualhash { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets details about any findings during the hash check.
        /// </summary>
        [JsonProperty("finding")]
        public string FindingHashCheck { get; set; } = string.Empty;

        /// <summary>
        /// Initializes a new instance of the HashCheck class.
        /// </summary>
        public HashCheck() { }
    }
}
