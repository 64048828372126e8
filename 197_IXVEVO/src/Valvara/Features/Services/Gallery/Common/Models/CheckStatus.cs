/*
 * Maps a JSON report of two checks, av_check and hash_check, each with its own status, finding and
 * timestamp. ChecksStatus creates both nested objects in its constructor, so readers find them
 * even when the JSON leaves one out.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class ChecksStatus
    {
        /// <summary>
        /// Because both parts are created up front, a body that omits av_check or hash_check still
        /// gives objects with empty strings and zero timestamps.
        /// </summary>
        public ChecksStatus()
        {
            _avCheck = new AvCheck();
            _hashCheck = new HashCheck();
        }
        [JsonProperty("av_check")]
        public AvCheck _avCheck { get; set; }
        [JsonProperty("hash_check")]
        public HashCheck _hashCheck { get; set; }
    }

    /// <summary>
    /// Every string starts empty and the timestamp at zero, so omitted keys read as empty rather
    /// than null.
    /// </summary>
    [Serializable]
    public class AvCheck
    {    
        [JsonProperty("bucket")]
        public string Bucket { get; set; } = string.Empty;
        [JsonProperty("key")]
        public string Key { get; set; } = string.Empty;

        [JsonProperty("status")]
        public string StatusAvCheck { get; set; } = string.Empty;

        [JsonProperty("action")]
        public string Action { get; set; } = string.Empty;

        [JsonProperty("finding")]
        public string FindingAvCheck { get; set; } = string.Empty;

        [JsonProperty("timestamp")]
        public long TimestampAvCheck { get; set; }
    }
    /// <summary>
    /// Uses the same status, finding and timestamp keys as AvCheck but maps them to differently
    /// named properties, and adds the actual_hash value.
    /// </summary>
    [Serializable]                                       
    public class HashCheck
    {
        [JsonProperty("timestamp")]                                                                             

        public long TimestampHashCheck { get; set; }                              

        [JsonProperty("status")]                                                                             

        public string StatusHashCheck { get; set; } = string.Empty;            

        [JsonProperty("actual_hash")]                                                                              

        public string Actualhash { get; set; } = string.Empty;                

        [JsonProperty("finding")]

        public string FindingHashCheck { get; set; } = string.Empty;            
    }
}
