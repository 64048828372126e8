/*
 * Payload for this module's event: the accessory type it concerns, an EventType, and an untyped
 * RawData object that the receiver must cast.
 */
using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Models
{
    internal class EventData
    {
        public AccessoryEnums.AccessoryType AccessoryType { get; set; }
        public EventType EventType { get; set; }
        public object RawData { get; set; }
    }
}
