/*
 * Byte type tags that all end in hex digit 5, from MouseData 0x25 to AngleSnappingData 0xE5.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums
{
    public enum MacroActionDataType : byte
    {
        MouseData = 0x25,
        KeyboardData = 0x75,
        ApplicationData = 0xA5,
        ConsumerData = 0xC5,
        SniperData = 0xD5,
        AngleSnappingData = 0xE5
    }
}
