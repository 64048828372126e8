namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    /// <summary>
    /// Zero-based, so LV_01 is sent as 0 and LV_12 as 11.
    /// </summary>
    public enum DPILv : byte
    {
        LV_01 = 0,
        LV_02,
        LV_03,
        LV_04,
        LV_05,
        LV_06,
        LV_07,
        LV_08,
        LV_09,
        LV_10,
        LV_11,
        LV_12,
        Lv0 = LV_01,
        Lv1 = LV_02,
        Lv2 = LV_03,
        Lv3 = LV_04,
        Lv4 = LV_05,
        Lv5 = LV_06,
        Lv6 = LV_07,
        Lv7 = LV_08,
    }
}
