/*
 * Request body for changing notification states, serialized as
 * {"user-notification-list":[{"notification-id":...,"state":...}]}. The list starts empty, but its
 * setter accepts null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Models
{
    public class NotificationStateUpdate
    {
        private string _notificationId;
        private string _state;

        [JsonProperty("notification-id")]
        public string NotificationId
        {
            get => _notificationId;
            set => _notificationId = value;
        }

        [JsonProperty("state")]
        public string State
        {
            get => _state;
            set => _state = value;
        }
    }

    public class NotificationStateUpdateRequest
    {
        /// <summary>
        /// Initialized so items can be added to a new request without assigning a list first.
        /// </summary>
        private List<NotificationStateUpdate> _notificationList = new List<NotificationStateUpdate>();

        [JsonProperty("user-notification-list")]
        public List<NotificationStateUpdate> NotificationList
        {
            get => _notificationList;
            set => _notificationList = value;
        }
    }
}
