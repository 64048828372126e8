namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    /// <summary>
    /// Sent and read as the single payload byte of the angle-snapping command; Lv0 is OFF.
    /// </summary>
    public enum AngleSnappingLv : byte
    {
        OFF = 0x00,
        Lv0 = OFF,
        LV_01 = 0x01
    }
}
