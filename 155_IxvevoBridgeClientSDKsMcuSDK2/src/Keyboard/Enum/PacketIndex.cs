namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    /// <summary>
    /// Byte positions in a keyboard packet: byte 0 is the report id, 1 the command type, 2 the
    /// command index, 3-4 the payload length, and the payload starts at 5.
    /// </summary>
    public enum PacketIndex
    {
        MethodCode = 1,
        KeyDataStart = 5
    }
}
