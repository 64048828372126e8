/*
 * Wraps a list of state updates under "user-notification-list"; the list starts empty, so a fresh
 * request serializes as an empty array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.NotificationModule.Models
{
    public class NotificationStateUpdateRequest
    {
        private List<NotificationStateUpdate> _notificationList = new List<NotificationStateUpdate>();

        [JsonProperty("user-notification-list")]
        public List<NotificationStateUpdate> NotificationList
        {
            get => _notificationList;
            set
            {
                _notificationList = value;
            }
        }
    }
}
