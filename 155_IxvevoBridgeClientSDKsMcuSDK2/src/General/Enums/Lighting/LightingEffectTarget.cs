/*
 * Full and Mouse both alias ALL_LED_AREA (0), so neither one selects the logo or the wheel alone.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting
{
    public enum LightingEffectTarget : byte
    {
        ALL_LED_AREA = 0,
        MOUSE_LOGO = 1,
        MOUSE_WHEEL = 2,
        Full = ALL_LED_AREA,
        Mouse = ALL_LED_AREA,
    }
}
