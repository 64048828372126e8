/*
 * Holds a server time reply, with serverTime parsed into a DateTime and statusCode kept as text.
 */
namespace IXVEVO.UnifiedLogin.Models
{
    using Newtonsoft.Json;
    using System;

    public class SessionServerTimeResponse
    {
        [JsonProperty("serverTime")]
        public DateTime serverTime { get; set; }

        [JsonProperty("statusCode")]
        public string statusCode { get; set; }
    }
}
