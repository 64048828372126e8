namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.WinUSBNet.Enums
{
    /// <summary>
    /// The kind of device attached to a monitor hub port: the USB base class codes, with the
    /// HID and audio devices told apart by their protocol.
    /// </summary>
    public enum USBBaseClass
    {
        Unknown = -1,
        UNDEFINED = 0x00,
        AUDIO = 0x01,
        HID = 0x03,
        VIDEO = 0x0E,
        MISCELLANEOUS = 0xEF,
        NO_DEVICE = 0x100,
        HID_KEYBOARD,
        HID_MOUSE,
        HID_KEYPAD,
        AudioMic,
        AudioSpeaker,
        Video
    }
}
