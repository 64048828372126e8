/*
 * Defines a pub-sub event for keyboard settings whose payload names the accessory, the event kind
 * and untyped extra data.
 */
using IXVEVO.Omen.AccessoryKeyboardSettingModule.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.Device.Models;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using AccessoryType = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType;

namespace IXVEVO.Omen.AccessoryKeyboardSettingModule.Models
{
    internal sealed class AccessoryKeyboardSettingEvent : OmenPubSubEventBase<AccessoryKeyboardSettingEvent, EventData>
    {
    }

    internal class EventData
    {
        public AccessoryType AccessoryType { get; set; }
        public EventType EventType{ get; set; }
        /// <summary>
        /// Untyped, so subscribers must cast it to whatever the publisher stored.
        /// </summary>
        public object RawData { get; set; }
        
    }
}
