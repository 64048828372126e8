namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// Presence state of a host device.
    /// </summary>
    public enum DeviceState
    {
        Offline,
        Online,
        Active,
        Background
    }
}
