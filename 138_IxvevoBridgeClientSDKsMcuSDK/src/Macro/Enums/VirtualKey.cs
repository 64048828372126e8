namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Enums
{
    /// <summary>
    /// Windows virtual-key codes of the modifier keys a macro records; KeyToUSBHelper maps them
    /// to USB keyboard modifier bits.
    /// </summary>
    public enum VirtualKey
    {
        LeftWindows = 0x5B,
        RightWindows = 0x5C,
        LeftShift = 0xA0,
        RightShift = 0xA1,
        LeftControl = 0xA2,
        RightControl = 0xA3,
        LeftMenu = 0xA4,
        RightMenu = 0xA5,
    }
}
