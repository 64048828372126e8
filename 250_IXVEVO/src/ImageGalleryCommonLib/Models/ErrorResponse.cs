using Newtonsoft.Json;
using System.Collections.Generic;

namespace ImageGalleryCommonLib.Models
{
    /// <summary>
    /// Represents a standard error response.
    /// </summary>
    [System.Serializable]
    public class ErrorResponse
    {
        /// <summary>
        /// Gets or sets the timestamp of the error.
        /// </summary>
        [JsonProperty("timestamp")]
        public string Timestamp { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the status code of the error.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        [JsonProperty("error")]
        public string Error { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the error description.
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the endpoint path that triggered the error.
        /// </summary>
        [JsonProperty("path")]
        public string Path { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a list of sub-errors, if any.
        /// </summary>
        [JsonProperty("subErrors")]
        public List<SubErrorResponse> _subError { get; set; } = new List<SubErrorResponse>();
    }
}
