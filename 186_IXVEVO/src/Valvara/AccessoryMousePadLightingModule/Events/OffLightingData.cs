/*
 * Payload naming the zone to turn off. Clone copies it through a JSON round trip.
 */
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Events
{
    public class OffLightingData : System.ICloneable
    {
        public LedZone Zone;
        public object Clone() => Utilities.CloneJson<OffLightingData>(this);
    }
}
