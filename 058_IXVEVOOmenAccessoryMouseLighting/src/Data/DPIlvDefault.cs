/*
 * Holds one JSON record that pairs an integer level with a color string; PhotonColorTableHelper
 * reads a list of these into its level-to-color table.
 */
#region Using directives

using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using Newtonsoft.Json;

#endregion

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.Data
{
    public class DPIlvDefault
    {
        [JsonProperty(nameof(DPIlv))] 
        public int DPIlv { get; set; }

        [JsonProperty(nameof(Data))] 
        public string Data { get; set; } // Hex Code of Color
    }
}
