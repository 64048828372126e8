/*
 * Holds one banner's id, color, icon, localized text by key and link, with JSON names fixed to
 * match the property names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    [System.Serializable]
    public class Banner
    {
        /// <summary>
        /// With no parameterless constructor, Json.NET builds instances here, matching parameter
        /// names to JSON keys.
        /// </summary>
        public Banner(string id, string color, string icon, Dictionary<string, string> localizedText, string link)
        {
            Id = id;
            Color = color;
            Icon = icon;
            LocalizedText = localizedText;
            Link = link;
        }

        [JsonProperty("Id")]
        public string Id { get; }
        [JsonProperty("Color")]
        public string Color { get; }
        [JsonProperty("Icon")]
        public string Icon { get; }
        [JsonProperty("LocalizedText")]
        public Dictionary<string, string> LocalizedText { get; }
        /// <summary>
        /// Link alone has a setter, so it can change after construction.
        /// </summary>
        [JsonProperty("Link")]
        public string Link { get; set; }
    }
}
