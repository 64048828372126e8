using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Models
{
    /// <summary>
    /// Model object specific to NotificationTemplateDefaultActions .For this object same as 'default-actions' JSON property.
    /// </summary>
    [Serializable]
    public class NotificationTemplateDefaultActions
    {
        /// <summary>
        /// Every field starts as an empty string, so a key absent from the JSON leaves "" rather
        /// than null.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; } = string.Empty;

        [JsonProperty("widget-name")]
        public string WidgetName { get; set; } = string.Empty;

        [JsonProperty("url")]
        public string Url { get; set; } = string.Empty;

        /// <summary>
        /// Kept as text, not as the PromotedPage enum, and read from the hyphenated key.
        /// </summary>
        [JsonProperty("promoted-page")]
        public string PromotedPage { get; set; } = string.Empty;

        [JsonProperty("promoted-page-second-level")]
        public string PromotedPageSecondLevel { get; set; } = string.Empty;

        [JsonProperty("app-name")]
        public string AppName { get; set; } = string.Empty;
    }
}
