/*
 * Deserialized JSON that pairs a DPI level number with its default data string.
 */
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Data
{
    public class DPIlvDefault
    {
        [JsonProperty(PropertyName = "DPIlv")]
        public int DPIlv { get; set; }

        [JsonProperty(PropertyName = "Data")]
        public string Data { get; set; }
    }
}
