using Newtonsoft.Json;


namespace ImageGalleryCommonLib.Models
{
    /// <summary>
    /// Represents a sub-error response, providing details about specific errors.
    /// </summary>
    [System.Serializable]
    public class SubErrorResponse
    {
        /// <summary>
        /// Gets or sets the field associated with the error.
        /// </summary>
        [JsonProperty("field")]
        public string Field { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the rejected value.
        /// </summary>
        [JsonProperty("rejectedValue")]
        public string RejectedValue { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        [JsonProperty("message")]
        public string SubMessage { get; set; } = string.Empty;
    }
}
