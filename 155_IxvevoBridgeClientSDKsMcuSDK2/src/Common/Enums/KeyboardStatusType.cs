namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums
{
    /// <summary>
    /// Each value is the byte index of the key status in the keyboard-key-status reply. The set
    /// command writes NUM_LOCK and CAPS_LOCK one byte further on, so they come last. Values must
    /// stay distinct: the reply decoder adds one entry per member.
    /// </summary>
    public enum KeyboardStatusType : byte
    {
        KEY_KEYBOARD_GAME_MODE = 0x05,
        KEY_ENABLE_ENCRYPTION_KEYBOARD_KEY = 0x06,
        WindowsKeyStatus = 0x07,
        KeyEncryptionStatus = 0x08,
        KeyboardQmIndicator = 0x09,
        LED_ON_OFF = 0x0A,
        NUM_LOCK = 0x0B,
        CAPS_LOCK = 0x0C
    }
}
