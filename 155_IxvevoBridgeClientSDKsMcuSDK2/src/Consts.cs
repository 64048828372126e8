namespace Ixvevo.Bridge.Client.SDKs.McuSDK2
{
    /// <summary>
    /// Fixed command bodies shared by the command helpers.
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// Body of the enter-update-mode command, copied in from byte 1 (command type, command index and
        /// payload length); the update mode byte goes after it.
        /// </summary>
        public static readonly byte[] EnterUpdateModeCmd64 = new byte[] { 0x10, 0x0D, 0x00, 0x00 };
    }
}
