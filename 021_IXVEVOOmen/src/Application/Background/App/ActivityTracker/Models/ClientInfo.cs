/*
 * Plain serializable record for Newtonsoft JSON in which each property is written under the
 * lower-case name given in its JsonProperty attribute, such as Timestamp as "timestamp".
 */
using System;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Application.Background.App.ActivityTracker.Models
{
    [Serializable]
    public class ClientInfo
    {
        [JsonProperty("timestamp")]
        public long Timestamp { get; set; }

        [JsonProperty("uuid")]
        public string UUID { get; set; }

        [JsonProperty("geoLocation")]
        public string GeoLocation { get; set; }

        [JsonProperty("appVersion")]
        public string AppVersion { get; set; }
    }
}
