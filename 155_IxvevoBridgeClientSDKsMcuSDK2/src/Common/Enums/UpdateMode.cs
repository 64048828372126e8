namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums
{
    /// <summary>
    /// The update mode byte of the enter-update-mode command.
    /// </summary>
    public enum UpdateMode : byte
    {
        STANDARD = 0x00,
        DFU = 0x01,
        BootLoader = 0x02,
        BootLoaderVia2Dot4G = 0x03,
        OTA_DEVICE = 0x04
    }
}
