/*
 * One firmware entry for a version check, serialized to JSON with the keys VID, FID and
 * firmware_version inside the query string.
 */
using Newtonsoft.Json;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Models
{
    public class FirmwareReqPayload
    {
        [JsonProperty("VID")]
        public string VID { get; set; }
        [JsonProperty("FID")]
        public string FID { get; set; }
        [JsonProperty("firmware_version")]
        public string Version { get; set; }
    }
}
