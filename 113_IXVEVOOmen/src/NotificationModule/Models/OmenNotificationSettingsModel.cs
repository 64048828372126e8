/*
 * Per-category notification setting, with JSON "enableAlerts" mapped to EnableNotification; the
 * response type wraps a list of these under "notificationSettingsList".
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXVEVO.Omen.NotificationModule.Models
{
    [Serializable]
    public class OmenNotificationSettingsModel
    {
        [JsonProperty("enableAlerts")]
        public bool EnableNotification { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; } = string.Empty;

        [JsonProperty("alertStyle")]
        public string AlertStyle { get; set; } = string.Empty;
    }


    [Serializable]
    public class OmenNotificationSettingsResponse
    {
        [JsonProperty("notificationSettingsList")]
        public List<OmenNotificationSettingsModel> NotificationSettingsResponse { get; set; }
    }
}
