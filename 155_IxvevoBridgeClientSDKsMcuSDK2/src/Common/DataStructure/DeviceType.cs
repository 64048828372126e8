namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure
{
    /// <summary>
    /// Device family, as reported in the first byte of the device ID.
    /// </summary>
    public enum DeviceType : byte
    {
        UNKNOW = 0x00,
        KEYBOARD = 0x01,
        MOUSE = 0x02,
        HEADSET = 0x03,
        MOUSEPAD = 0x04
    }
}
