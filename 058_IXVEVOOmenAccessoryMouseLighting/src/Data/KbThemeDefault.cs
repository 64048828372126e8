/*
 * Holds one JSON record that maps a KbThemes value, read from the "KbThemesId" property, to a list
 * of color strings; PhotonColorTableHelper keys its theme table by it.
 */
#region Using directives

using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using System.Collections.Generic;
using Newtonsoft.Json;

#endregion

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.Data
{
    public class KbThemeDefault
    {
        [JsonProperty("KbThemesId")] 
        public KbThemes ThemesId { get; set; }

        [JsonProperty(nameof(Data))] 
        public List<string> Data { get; set; } // Hex Code of Color
    }
}
