using IXVEVO.Valvara.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Valvara.AccessoryMousePadLightingModule.Models;

namespace IXVEVO.Valvara.AccessoryMousePadLightingModule.Events
{
    /// <summary>
    /// Payload announcing a zone change; Clone is a JSON deep copy like the other payloads.
    /// </summary>
    public class ZoneData: System.ICloneable
    {
        public LedZone SelectedZone;
        public object Clone() => Utilities.CloneJson<ZoneData>(this);
    }
}
