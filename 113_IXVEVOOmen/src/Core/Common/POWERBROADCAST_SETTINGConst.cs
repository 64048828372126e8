using System;

namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// WM_POWERBROADCAST wParam values of power-setting reports.
    /// </summary>
    public static class POWERBROADCAST_SETTINGConst
    {
        public static class POWERBROADCAST_SETTING_FLAG
        {
            /// <summary>
            /// PBT_POWERSETTINGCHANGE: a registered power setting (set through PowrProf) changed.
            /// </summary>
            public static readonly IntPtr POWERBROADCAST_SETTING_TYPE_ViaPowrprofSetPowerSettingValue = (IntPtr)0x8013;
        }
    }
}
