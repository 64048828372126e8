namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum
{
    /// <summary>
    /// Byte 1 of the per-zone lighting commands; byte 2 carries the zone.
    /// </summary>
    public enum ZoneCommand : byte
    {
        ZONE_SET_EFFECT = 0x03,
        ZONE_GET_EFFECT = 0x83
    }
}
