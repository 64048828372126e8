/*
 * Notification settings models: each entry pairs a category and alert style with an on/off flag.
 * The response wraps the list found under "notificationSettingsList".
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Models
{
    /// <summary>
    /// Notification settings model
    /// </summary>
    [Serializable]
    public sealed class OmenNotificationSettingsModel
    {

        private string _alertStyle = string.Empty;
        private string _category = string.Empty;

        [JsonProperty("alertStyle")]
        public string AlertStyle
        {
            get => _alertStyle;
            // Null, empty or whitespace-only input, such as "  ", is stored as "", so readers
            // never see null.
            set => _alertStyle = string.IsNullOrWhiteSpace(value) ? string.Empty : value;
        }

        [JsonProperty("category")]
        public string Category
        {
            get => _category;
            set => _category = string.IsNullOrWhiteSpace(value) ? string.Empty : value;
        }

        /// <summary>
        /// The JSON name is "enableAlerts", not the property name.
        /// </summary>
        [JsonProperty("enableAlerts")]
        public bool EnableNotification { get; set; }

    }

    [Serializable]
    public sealed class OmenNotificationSettingsResponse
    {
        private List<OmenNotificationSettingsModel> _notificationSettingsResponse = new List<OmenNotificationSettingsModel>();

        [JsonProperty("notificationSettingsList")]
        public List<OmenNotificationSettingsModel> NotificationSettingsResponse
        {
            get => _notificationSettingsResponse;
            set
            {
                // Null empties the current list in place instead of replacing it, so the property
                // never returns null. Any other list replaces the reference.
                if (value == null)
                {
                    _notificationSettingsResponse.Clear();
                    return;
                }

                _notificationSettingsResponse = value;
            }
        }
    }
}
