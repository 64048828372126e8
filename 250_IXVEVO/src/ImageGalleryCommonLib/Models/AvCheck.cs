using Newtonsoft.Json;


namespace ImageGalleryCommonLib.Models
{
    /// <summary>
    /// Represents an AV check response.
    /// </summary>
    [System.Serializable]
    public class AvCheck
    {
        /// <summary>
        /// Gets or sets the name of the bucket where the content is located.
        /// </summary>
        [JsonProperty("bucket")]
        public string Bucket { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the key (path) of the content in the bucket.
        /// </summary>
        [JsonProperty("key")]
        public string Key { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the status of the AV check.
        /// </summary>
        [JsonProperty("status")]
        public string StatusAvCheck { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the action to be taken based on the AV check result.
        /// </summary>
        [JsonProperty("action")]
        public string Action { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets details about any findings during the AV check.
        /// </summary>
        [JsonProperty("finding")]
        public string FindingAvCheck { get; set; } = string.Empty;

        /// <summary>
        /// Initializes a new instance of the AvCheck class.
        /// </summary>
        public AvCheck() { }

        /// <summary>
        /// Gets or sets the Timestamp.
        /// </summary>
        [JsonProperty("timestamp")]
        public long TimestampAvCheck { get; set; }
    }
}
