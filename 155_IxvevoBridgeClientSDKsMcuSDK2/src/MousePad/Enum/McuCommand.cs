namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum
{
    /// <summary>
    /// WBM / RBM select the write / read group (byte 1, as 0x01 / 0x80 in the general command
    /// set); the others are the index in byte 2, or the group itself for STORE_TO_FLASH,
    /// SYNC_LIGHT and RESTORE.
    /// </summary>
    public enum McuCommand : byte
    {
        WBM = 0x01,
        RBM = 0x80,

        DEVICE_INFO = 0x01,
        SW_ENABLE = 0x02,
        POWERCONTROL = 0x03,
        Chargingonoff = 0x04,
        IndicatorState = 0x05,
        CHARGINGSTATUS = 0x06,
        AUTOREPORT = 0x07,

        STORE_TO_FLASH = 0x0A,
        SYNC_LIGHT = 0x0B,
        RESTORE = 0x10
    }
}
