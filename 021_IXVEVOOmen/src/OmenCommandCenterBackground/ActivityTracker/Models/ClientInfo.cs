/*
 * Data record serialized by Newtonsoft.Json, whose JsonProperty attributes fix the camel-case
 * field names timestamp, uuid, geoLocation and appVersion, so renaming the C# properties leaves
 * the serialized names unchanged.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.OmenCommandCenterBackground.ActivityTracker.Models
{
    [Serializable]
    public class ClientInfo
    {
        [JsonProperty("timestamp")]
        public long Timestamp
        {
            get; set;
        }

        [JsonProperty("uuid")]
        public string UUID
        {
            get; set;
        }

        [JsonProperty("geoLocation")]
        public string GeoLocation
        {
            get; set;
        }

        [JsonProperty("appVersion")]
        public string AppVersion
        {
            get; set;
        }
    }
}
