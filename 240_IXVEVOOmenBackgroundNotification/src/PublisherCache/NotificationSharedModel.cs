/*
 * Carries the notification count written to the shared publisher-cache JSON file.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Background.NotificationBg.PublisherCache
{
    [Serializable]
    public class NotificationSharedModel
    {
        [JsonProperty("notification-count")]
        public int NotificationCount { get; set; }
    }
}
