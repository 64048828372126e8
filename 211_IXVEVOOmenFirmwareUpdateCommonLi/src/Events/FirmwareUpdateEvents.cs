using Prism.Events;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Events
{
    /// <summary>
    /// Published when accessories arrive; the payload holds the instance ids of the new devices.
    /// </summary>
    public class DevicesArrivalEvent : PubSubEvent<string> { }

    /// <summary>
    /// Published when the last accessory has been removed.
    /// </summary>
    public class AllDevicesRemovalEvent : PubSubEvent { }

    /// <summary>
    /// Hardware ids of one accessory whose connection changed, and whether it is now connected.
    /// </summary>
    public class DeviceStateChangeEventData
    {
        public string VID { get; set; }
        public string PID { get; set; }
        public bool Connected { get; set; }
    }

    public class DeviceStateChangedEvent : PubSubEvent<DeviceStateChangeEventData> { }

    /// <summary>
    /// Device power state: a powered accessory appears (DeviceAdded) or disappears (DeviceRemoved).
    /// </summary>
    public static class DPS
    {
        public enum DpsState
        {
            Unknown,
            DeviceAdded,
            DeviceRemoved
        }

        public const DpsState DeviceAdded = DpsState.DeviceAdded;
        public const DpsState DeviceRemoved = DpsState.DeviceRemoved;
    }

    public class PowerStateChangeEvent : PubSubEvent<DPS.DpsState> { }
}
