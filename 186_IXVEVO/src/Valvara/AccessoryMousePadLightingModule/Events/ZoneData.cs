/*
 * Payload carrying the newly selected zone. Clone copies it through a JSON round trip.
 */
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Events
{
    public class ZoneData: System.ICloneable
    {
        public LedZone SelectedZone;
        public object Clone() => Utilities.CloneJson<ZoneData>(this);
    }
}
