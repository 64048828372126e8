using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure
{
    /// <summary>
    /// Auto report of a physical key or button press: which button (byte 7) and its status
    /// (byte 8; for a DPI change the new one-based level).
    /// </summary>
    public class ButtonPressedInfoReport
    {
        public ButtonPressedType ButtonNumber { get; set; }
        public byte ButtonStatus { get; set; }
    }
}
