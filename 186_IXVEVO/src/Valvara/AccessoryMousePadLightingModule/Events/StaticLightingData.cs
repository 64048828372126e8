/*
 * Payload holding one zone's brightness and static settings. Clone makes a deep copy by a JSON
 * round trip, so only members Json.NET serializes are copied.
 */
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Events
{
    public class StaticLightingData: System.ICloneable
    {
        public BrightnessLevel Brightness;
        public LedZone Zone;
        public StaticLightingSettings Settings;
        public object Clone() => Utilities.CloneJson<StaticLightingData>(this);
    }
}
