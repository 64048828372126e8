/*
 * Declares the pub/sub event this module publishes, with a payload naming the accessory type, the
 * event kind and untyped raw data.
 */
using IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Enums;
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Models
{
    internal sealed class AccessoryKeyboardMacrosV3Event : OmenPubSubEventBase<AccessoryKeyboardMacrosV3Event, EventData> { }


    internal class EventData
    {
        public Core.Model.Device.Models.AccessoryEnums.AccessoryType AccessoryType { get; set; }
        public EventType EventType { get; set; }
        public object RawData { get; set; }
    }
}
