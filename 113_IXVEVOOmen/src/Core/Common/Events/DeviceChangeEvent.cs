namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Raw device arrival/removal as the message window saw it, before the device model filters it.
    /// </summary>
    public class DeviceChangeEvent : OmenPubSubEventBase<DeviceChangeEvent, DeviceChangeEventObject>
    {
    }
}
