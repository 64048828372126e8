/*
 * Holds the selected lighting mode and brightness level; Clone delegates to Utilities.CloneJson,
 * as the other settings classes do.
 */
using System;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Models
{
    [Serializable]
    public class MainSettings : ICloneable
    {
        public LightingMode Mode;
        public BrightnessLevel Brightness;

        public object Clone()
        {
            return Utilities.CloneJson(this);
        }
    }
}
