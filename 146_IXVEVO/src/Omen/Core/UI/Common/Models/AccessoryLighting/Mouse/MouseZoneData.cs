using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse
{
    /// <summary>
    /// Lighting of one mouse zone: the selected mode, the brightness and the stored data of every mode.
    /// </summary>
    public class MouseZoneData : ICloneable
    {
        public MouseZone LightingZone;
        public MouseMode SelectedMode;
        public BrightnessLevel BrightnessLevel;
        public Dictionary<MouseMode, BaseLightingObject> LightingPartDataSets;

        public MouseZoneData(MouseZone zone, MouseMode mode, BrightnessLevel brightnessLevel)
        {
            LightingZone = zone;
            SelectedMode = mode;
            BrightnessLevel = brightnessLevel;
            LightingPartDataSets = new Dictionary<MouseMode, BaseLightingObject>();
        }

        public object Clone()
        {
            MouseZoneData result = new MouseZoneData(LightingZone, SelectedMode, BrightnessLevel);
            foreach (var item in LightingPartDataSets)
            {
                result.LightingPartDataSets.Add(item.Key, item.Value.Clone() as BaseLightingObject);
            }
            return result;
        }
    }
}
