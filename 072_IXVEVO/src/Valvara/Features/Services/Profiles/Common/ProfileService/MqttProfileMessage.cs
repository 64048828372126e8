using IXVEVO.Valvara.Core.Common.Extensions;
using Newtonsoft.Json;

namespace IXVEVO.Valvara.Features.Services.Profiles.Common.ProfileService
{
    /// <summary>
    /// Property names map to the lower-case keys of the cloud JSON payload.
    /// </summary>
    public class MqttProfileMessage
    {
        [JsonProperty("profileId")]
        public string ProfileId { get; set; }

        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }
    }
}
