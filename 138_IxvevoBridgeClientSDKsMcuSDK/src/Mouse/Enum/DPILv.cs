/*
 * Byte level codes 0x00 to 0x0B; the numbers in the names rise up to LV_10 at 0x09, then the 400
 * and 800 levels follow at 0x0A and 0x0B.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum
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
        LV_12___800 = 0x0B,
    }
}
