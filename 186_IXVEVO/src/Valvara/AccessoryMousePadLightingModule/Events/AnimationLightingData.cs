/*
 * Payload holding one zone's brightness and animation settings. Clone makes a deep copy by a JSON
 * round trip, so only members Json.NET serializes are copied.
 */
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Events
{
    public class AnimationLightingData : System.ICloneable
    {
        public BrightnessLevel Brightness;
        public LedZone Zone;
        public AnimationLightingSettings Settings;
        public object Clone() => Utilities.CloneJson<AnimationLightingData>(this);
    }
}
