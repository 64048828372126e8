using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.Lighting
{
    /// <summary>
    /// High-level lighting request; GeneralCommandHelper.SetLightingEffect turns it into a
    /// LightingSetting, using only the fields the chosen Effect needs.
    /// </summary>
    public class LightingConfig
    {
        public LightingEffectType Effect { get; set; }
        public PresetType PresetType { get; set; }
        /// <summary>Hex colour strings; unused when a preset is chosen.</summary>
        public List<string> ListColor { get; set; }
        public LightingBrightnessLv BrightnessLv { get; set; }
        public LedRunSpeed Speed { get; set; }
        public Directions Direction { get; set; }
        public RippleSize RippleSize { get; set; }
        public RaindropFrequency RaindropFrequency { get; set; }
        public LightingBrightnessLv InnerBrightnessLv { get; set; }
        public LightingBrightnessLv OuterBrightnessLv { get; set; }
    }
}
