/*
 * Byte codes 0 to 2, written at offset 20 of LightingEffectSetting; only Ripple varies them.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu
{
    public enum Intensities : byte
    {
        INTENSITY_SMALL  = 0x00,
        INTENSITY_MEDIUM,
        INTENSITY_BIG
    }
}
