/*
 * Maps one firmware entry of a JSON response onto properties through Newtonsoft.Json attributes,
 * so the C# names can differ from the JSON keys; for example, FID becomes FolderID and PID_update
 * becomes UpgradeID. Every value is a string, including protocol, update type and the disable and
 * critical flags, which DeviceInformation holds as int, enum or bool, so filling a
 * DeviceInformation requires parsing.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Models
{
    public class FirmwareRespPayload
    {
        [JsonProperty("VID")]
        public string VendorID { get; set; }

        [JsonProperty("FID")]
        public string FolderID { get; set; }

        [JsonProperty("PID")]
        public string ProductID { get; set; }

        [JsonProperty("firmware_version")]
        public string Version { get; set; }

        [JsonProperty("update_protocol")]
        public string UpdateProtocol { get; set; }

        [JsonProperty("PID_update")]
        public string UpgradeID { get; set; }

        [JsonProperty("digest")]
        public string Digest { get; set; }

        [JsonProperty("name_external")]
        public string ExternalName { get; set; }

        [JsonProperty("download_url")]
        public string DownloadURL { get; set; }

        [JsonProperty("key_external")]
        public string ExternalNameResource_Key { get; set; }

        [JsonProperty("name_icon")]
        public string IconName { get; set; }

        [JsonProperty("type_device")]
        public string DeviceType { get; set; }

        [JsonProperty("min_version")]
        public string MinimumVersion { get; set; }

        [JsonProperty("reserved")]
        public string ReservedKey { get; set; }

        [JsonProperty("disable_update")]
        public string DisableUpdate { get; set; }

        [JsonProperty("update_type")]
        public string UpdateType { get; set; }

        /// <summary>
        /// Stays null when the key is absent from the JSON, since no default is set.
        /// </summary>
        [JsonProperty("critical_update")]
        public string CriticalUpdate { get; set; }
    }
}
