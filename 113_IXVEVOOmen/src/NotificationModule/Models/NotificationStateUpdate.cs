/*
 * One notification id and its new state, written under the hyphenated keys "notification-id" and
 * "state"; setters assign unconditionally, and both fields start null.
 */
using Newtonsoft.Json;

namespace IXVEVO.Omen.NotificationModule.Models
{
    public class NotificationStateUpdate
    {
        private string _notificationId;
        private string _state;

        [JsonProperty("notification-id")]
        public string NotificationId
        {
            get => _notificationId;
            set
            {
                _notificationId = value;
            }
        }

        [JsonProperty("state")]
        public string State
        {
            get => _state;
            set
            {
                _state = value;
            }
        }
    }
}
