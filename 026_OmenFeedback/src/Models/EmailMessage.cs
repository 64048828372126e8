/*
 * Serializable payload whose properties map to camelCase JSON field names, with feedbackType
 * written as the enum member name rather than as a number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using OmenFeedback.Enums;
using System;

namespace OmenFeedback.Models
{
    [Serializable]
    public class EmailMessage
    {
        [JsonProperty("appName")]
        public string AppName { get; set; }
        [JsonProperty("comment")]
        public string Comment { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("feedbackType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public FeedbackType FeedbackType { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Subject defaults to null and is then left out of the JSON entirely instead of being
        /// written as null.
        /// </summary>
        [JsonProperty("subject", NullValueHandling = NullValueHandling.Ignore)]
        public string Subject { get; set; } = null;
        /// <summary>
        /// The Version property is serialized under the name appVersion.
        /// </summary>
        [JsonProperty("appVersion")]
        public string Version { get; set; }
        [JsonProperty("hasLogs")]
        public bool HasLogs { get; set; }
    }
}
