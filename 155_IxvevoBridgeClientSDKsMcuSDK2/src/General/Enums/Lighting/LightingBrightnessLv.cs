/*
 * Four brightness levels from 0 to 3, plus PHYSICAL_VALUE at 0x64 (100). H0–H3 and
 * Off/Low/Medium/High are aliases, so Off is 0 and High is 3.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting
{
    public enum LightingBrightnessLv : byte
    {
        LV_01 = 0,
        LV_02,
        LV_03,
        LV_04,

        PHYSICAL_VALUE = 0x64,
        MAX = PHYSICAL_VALUE,
        H0 = LV_01,
        H1 = LV_02,
        H2 = LV_03,
        H3 = LV_04,
        High = LV_04,
        Low = LV_02,
        Medium = LV_03,
        Off = LV_01,
    }
}
