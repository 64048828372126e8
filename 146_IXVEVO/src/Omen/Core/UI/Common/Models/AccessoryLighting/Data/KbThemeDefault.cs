/*
 * Deserialized JSON that pairs a keyboard theme id with its list of default data strings.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Data
{
    public class KbThemeDefault
    {
        /// <summary>
        /// The JSON key KbThemesId differs from the property name ThemesId.
        /// </summary>
        [JsonProperty(PropertyName = "KbThemesId")]
        public KeyboardLightingConsts.KbThemes ThemesId { get; set; }

        [JsonProperty(PropertyName = "Data")]
        public List<string> Data { get; set; }
    }
}
