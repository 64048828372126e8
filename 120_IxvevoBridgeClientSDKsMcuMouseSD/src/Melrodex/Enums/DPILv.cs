/*
 * DPI level codes. Codes 0x00 to 0x09 rise from 1200 to 16000, then 0x0A and 0x0B give 400 and
 * 800, so code order is not DPI order.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Melrodex.Enums
{
    public enum DPILv : byte
    {
        LV_01___1200 = 0x00,
        LV_02___1800 = 0x01,
        LV_03___2400 = 0x02,
        LV_04___3600 = 0x03,
        LV_05___4800 = 0x04,
        LV_06___7200 = 0x05,
        LV_07___9600 = 0x06,
        LV_08___12000 = 0x07,
        LV_09___14200 = 0x08,
        LV_10___16000 = 0x09,
        LV_11___400 = 0x0A,
        LV_12___800 = 0x0B
    }
}
