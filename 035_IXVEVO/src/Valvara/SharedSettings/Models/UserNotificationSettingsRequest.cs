/*
 * Request body carrying per-category notification settings under the JSON name
 * notificationSettingsList; the list is null until it is assigned.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.SharedSettings.Models
{
    [Serializable]
    public class UserNotificationSettingsRequest
    { 
        [JsonProperty("notificationSettingsList")]
        public List<NotificationSettings> UserNotificationSettingsList { get; set; }
    }
}
