/*
 * JSON-mapped device entry returned by the device list call, mapping the short keys VID and FID to
 * properties.
 */
using Newtonsoft.Json;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Models
{
    public class DeviceManifest
    {
        [JsonProperty("VID")]
        public string VendorID { get; set; }
        [JsonProperty("FID")]
        public string FolderID { get; set; }

        public DeviceManifest() 
        { 
        
        }

    }

}
