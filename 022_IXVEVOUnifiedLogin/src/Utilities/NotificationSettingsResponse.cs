/*
 * JSON wrapper whose notificationSettingsList array deserializes into NotificationSettings items.
 * The list stays null when that field is absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class NotificationSettingsResponse
    {
        [JsonProperty("notificationSettingsList")]
        public List<NotificationSettings> NotificationSettingsResponseList
        {
            get { return _notificationSettings; }
            set { _notificationSettings = value; }
        }

        private List<NotificationSettings> _notificationSettings;
    }
}
