/*
 * Wraps a list of notification settings so that it serializes as a JSON object holding a
 * notificationSettingsList array.
 */
namespace IXVEVO.UnifiedLogin.Models
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class UserNotificationSettingsRequest
    {
        [JsonProperty("notificationSettingsList")]
        public List<UserNotificationSettings> UserNotificationSettingsList { get; set; }
    }
}
