using IXVEVO.Valvara.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Valvara.AccessoryMousePadLightingModule.Models;

namespace IXVEVO.Valvara.AccessoryMousePadLightingModule.Events
{
    /// <summary>
    /// Payload that turns lighting off for a zone; it carries only the zone, with no settings.
    /// </summary>
    public class OffLightingData : System.ICloneable
    {
        public LedZone Zone;
        public object Clone() => Utilities.CloneJson<OffLightingData>(this);
    }
}
