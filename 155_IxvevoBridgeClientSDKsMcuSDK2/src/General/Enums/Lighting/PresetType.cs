/*
 * CUSTOM_COLOR is 0, the named presets run 0x02 to 0x05, and 0x01 has no name.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting
{
    public enum PresetType : byte
    {
        CUSTOM_COLOR = 0,
        VOLCANO = 0x02,
        JUNGLE = 0x03,
        OCEAN = 0x04,
        GALAXY = 0x05,
    }
}
