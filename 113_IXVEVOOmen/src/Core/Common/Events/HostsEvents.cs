/*
 * Defines a serializable payload describing a device's new state, with its ids, name, OS and
 * selected host, plus two Prism events that publish it.
 */
using IXVEVO.Omen.Core.Common.Enums;
using System;

namespace IXVEVO.Omen.Core.Common.Events
{
    [Serializable]
    public class DeviceStateChangePayload
    {
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public DeviceState NewState { get; set; }
        public string SelectedHostId { get; set; }
        public string DeviceOS { get; set; }

        /// <summary>
        /// Only the name and state appear in the text; ids, host and OS are left out, and the
        /// result ends with a space.
        /// </summary>
        public override string ToString()
        {
            return "DeviceName: " + DeviceName + ", State: " + NewState + " ";
        }
    }
    public class DeviceStateChangedEvent : Prism.Events.PubSubEvent<DeviceStateChangePayload>{ }
    public class ThisDeviceStateChangedEvent : Prism.Events.PubSubEvent<DeviceStateChangePayload>{ }
}
