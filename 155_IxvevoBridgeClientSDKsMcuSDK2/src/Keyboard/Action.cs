namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard
{
    /// <summary>
    /// Byte 2 (command index) of the keyboard packets: GET is the device-info / all-keys index,
    /// SET the F24 key-event index.
    /// </summary>
    public enum Action : byte
    {
        GET = 0x01,
        SET = 0x04
    }
}
