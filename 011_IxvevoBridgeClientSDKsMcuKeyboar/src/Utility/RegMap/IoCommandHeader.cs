namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Utility.RegMap
{
    /// <summary>
    /// Byte 0 of an IoCommand sent to the accessory keyboard.
    /// </summary>
    public enum IoCommandHeader : byte
    {
        GET_ENABLE_KEYSCAN_LED_INFO = 0x01,
        SET_ENABLE_LIGHTING_EFFECT = 0x03,
        SET_ENABLE_CUSTOMER_SETTING = 0x04,
        GET_MCU_INFO = 0x80
    }
}
