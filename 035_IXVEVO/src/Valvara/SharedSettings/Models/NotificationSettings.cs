/*
 * JSON model of one category's notification choice; EnableNotification maps to enableAlerts, and
 * both strings default to empty rather than null.
 */
using System;
using IXVEVO.Omen.SharedSettings.Prism;
using Newtonsoft.Json;

namespace IXVEVO.Omen.SharedSettings.Models
{
    [Serializable]
    public class NotificationSettings : BindableBase
    {
        [JsonProperty("category")] public string Category { get; set; } = string.Empty;

        [JsonProperty("enableAlerts")]
        public bool EnableNotification { get; set; }

        [JsonProperty("alertStyle")]
        public string AlertStyle { get; set; } = string.Empty;
    }
}
