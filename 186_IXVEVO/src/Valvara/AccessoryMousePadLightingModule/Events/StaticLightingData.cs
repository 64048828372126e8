using IXVEVO.Valvara.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Valvara.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Valvara.AccessoryMousePadLightingModule.Models;

namespace IXVEVO.Valvara.AccessoryMousePadLightingModule.Events
{
    /// <summary>
    /// Payload for static lighting in a zone; Clone is a JSON deep copy, so the Settings object is
    /// not shared.
    /// </summary>
    public class StaticLightingData: System.ICloneable
    {
        public BrightnessLevel Brightness;
        public LedZone Zone;
        public StaticLightingSettings Settings;
        public object Clone() => Utilities.CloneJson<StaticLightingData>(this);
    }
}
