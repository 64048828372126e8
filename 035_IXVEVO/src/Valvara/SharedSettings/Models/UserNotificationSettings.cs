/*
 * JSON model of a user's overall notification switch together with the per-category settings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.SharedSettings.Models
{
    [Serializable]
    public class UserNotificationSettings
    {
        public UserNotificationSettings()
        {
            // The list starts empty, so a new instance has no null list unless one is assigned
            // later.
            NotificationSettings = new List<NotificationSettings>();
        }

        [JsonProperty("notificationEnabled")]
        public bool NotificationEnabled { get; set; }
        
        public List<NotificationSettings> NotificationSettings { get; set; }

    }
}
