/*
 * Holds a profile id and device id, serialized as JSON under keys profileId and deviceId.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    public class MqttProfileMessage
    {
        [JsonProperty("profileId")]
        public string ProfileId { get; set; }

        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }
    }
}
