using IXVEVO.Valvara.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Valvara.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Valvara.AccessoryMousePadLightingModule.Models;

namespace IXVEVO.Valvara.AccessoryMousePadLightingModule.Events
{
    /// <summary>
    /// Payload for an animation preview or apply; Clone goes through JSON, so the Settings object
    /// is copied rather than shared.
    /// </summary>
    public class AnimationLightingData : System.ICloneable
    {
        public BrightnessLevel Brightness;
        public LedZone Zone;
        public AnimationLightingSettings Settings;
        public object Clone() => Utilities.CloneJson<AnimationLightingData>(this);
    }
}
