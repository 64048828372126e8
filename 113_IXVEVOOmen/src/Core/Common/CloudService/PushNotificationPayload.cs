/*
 * Carries a push notification's title, body, topic and device id, which Newtonsoft.Json serializes
 * under the names in the attributes.
 */
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    public class PushNotificationPayload
    {
        [JsonProperty("title")]
        public string Title;
        [JsonProperty("body")]
        public string Body;
        [JsonProperty("topic")]
        public string Topic;
        [JsonProperty("deviceId")]
        public string DeviceId;
    }
}
