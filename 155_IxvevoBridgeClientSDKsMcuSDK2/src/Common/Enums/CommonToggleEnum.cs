namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums
{
    public enum CommonToggleEnum : byte
    {
        OFF = 0x00,
        ON = 0x01,
        Off = OFF,
        On = ON,
        DISABLE = OFF,
        ENABLE = ON
    }
}
