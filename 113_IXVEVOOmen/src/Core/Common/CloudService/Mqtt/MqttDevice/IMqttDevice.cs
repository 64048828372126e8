using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.Common.CloudService.Mqtt.MqttDevice
{
    /// <summary>
    /// Calls a device receives over MQTT. The method names travel as MqttBgRevMsg.FuncType, and the
    /// background plug-ins switch on them (nameof), so the names must stay as they are.
    /// </summary>
    public interface IMqttDevice
    {
        /// <summary>
        /// Another device of the user answers a location request; the argument is its geolocation.
        /// </summary>
        void RespondGeolocationForRewards(string geolocation);

        void DeviceStateChangedToRewards(DeviceStateChangePayload payload);

        void NewDeviceRegisteredToRewards(CloudDeviceJson device);
    }
}
