namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common
{
    /// <summary>
    /// DPI indicator flag and level table. Level values are raw table units, not DPI.
    /// </summary>
    public class DPILevelDetail
    {
        public bool DpiIndicatorEnable = false;
        public int LvCount = 0;
        public int Lv1__Value = 0;
        public int Lv2__Value = 0;
        public int Lv3__Value = 0;
        public int Lv4__Value = 0;
        public int Lv5__Value = 0;
        public int Lv6__Value = 0;
        public int Lv7__Value = 0;
        public int Lv8__Value = 0;
        public int Lv9__Value = 0;
        public int Lv10_Value = 0;
        public int Lv11_Value = 0;
        public int Lv12_Value = 0;
    }
}
