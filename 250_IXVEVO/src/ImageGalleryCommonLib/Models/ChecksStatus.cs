using Newtonsoft.Json;

namespace ImageGalleryCommonLib.Models
{
    /// <summary>
    /// Represents the overall status of security checks, including AV and hash checks.
    /// </summary>
    [System.Serializable]
    public class ChecksStatus
    {
        /// <summary>
        /// Initializes a new instance of the ChecksStatus class.
        /// </summary>
        public ChecksStatus()
        {
            // Preset so that a response missing av_check or hash_check still leaves non-null
            // objects. An explicit JSON null still replaces them with null.
            _avCheck = new AvCheck();
            _hashCheck = new HashCheck();
        }

        /// <summary>
        /// Gets or sets the AV check status.
        /// </summary>
        [JsonProperty("av_check")]
        public AvCheck _avCheck { get; set; }

        /// <summary>
        /// Gets or sets the hash check status.
        /// </summary>
        [JsonProperty("hash_check")]
        public HashCheck _hashCheck { get; set; }
    }
}
