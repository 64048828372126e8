using Newtonsoft.Json;

namespace ImageGalleryCommonLib.Models
{
    /// <summary>
    /// Represents the request for user image editing
    /// that can be used for updating metadata
    /// </summary>
    [System.Serializable]
    public class UserImageEditMetadataRequest
    {
        /// <summary>
        /// Gets or sets the Image Title
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; } = string.Empty;
    }
}
