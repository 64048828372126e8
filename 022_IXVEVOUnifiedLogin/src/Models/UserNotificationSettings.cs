namespace IXVEVO.UnifiedLogin.Models
{
    using Newtonsoft.Json;
    using Prism.Mvvm;
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// UserNotificationSettings are categories of alerts you can either have on or off.
    /// </summary>
    
    [Serializable]
    public class UserNotificationSettings : BindableBase
    {
        /// <summary>
        /// Text fields default to empty rather than null when a key is missing. enableAlerts maps
        /// to EnableNotification, which defaults to false.
        /// </summary>
        [JsonProperty("category")]
        public string Category { get; set; } = string.Empty;
        [JsonProperty("alertStyle")]
        public string AlertStyle { get; set; } = string.Empty;
        [JsonProperty("enableAlerts")]
        public bool EnableNotification { get; set; }
    }
}
