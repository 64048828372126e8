using System;

namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// Power broadcast values the power-event handlers compare against (MsgPayload.Flags holds the
    /// WM_POWERBROADCAST wParam, PowerbroadcastSetting the setting and its data byte).
    /// </summary>
    public static class OmenCommonConsts
    {
        /// <summary>
        /// GUID_CONSOLE_DISPLAY_STATE: the display of the console session turned off, on or dimmed.
        /// </summary>
        public static readonly Guid GUID_CONSOLE_DISPLAY_STATE = new Guid("6FE69556-704A-47A0-8F24-C28D936FDA47");

        public static readonly IntPtr PBT_APMRESUMESUSPEND = (IntPtr)0x0012;

        public static readonly IntPtr PBT_POWERSETTINGCHANGE = (IntPtr)0x8013;

        /// <summary>
        /// Data of GUID_CONSOLE_DISPLAY_STATE: 0 off, 1 on, 2 dimmed. The handlers name these
        /// states in several ways; every name is kept here as an alias of its state.
        /// </summary>
        public enum MONITOR_STATE
        {
            OFF = 0,
            Off = OFF,
            POWER_OFF = OFF,
            SCREEN_OFF = OFF,
            MONITOR_OFF = OFF,
            MONITOR_STATE_OFF = OFF,
            MONITOR_STATE_POWERED_DOWN = OFF,
            FULLY_OFF = OFF,

            ON = 1,
            On = ON,
            POWER_ON = ON,
            SCREEN_ON = ON,
            MONITOR_ON = ON,
            MONITOR_STATE_ON = ON,
            FULL = ON,
            CHANGE_TO_PRIMARY_MUX = ON,

            DIM = 2,
            Dimmed = DIM,
            DIMMED = DIM,
            REDUCE_POWER = DIM,
            MONITOR_DIM = DIM,
            MONITOR_STATE_DIM = DIM,
            MONITOR_STATE_SHUTDOWN = DIM,
            CHANGE_TO_SECONDARY_MUX = DIM,

            UNKNOWN = 3,
        }

        /// <summary>
        /// WM_POWERBROADCAST events (wParam).
        /// </summary>
        public enum WmPowerMsgType
        {
            RESUME_FROM_SUSPEND = 0x0012,
            POWERBROADCAST_SETTING = 0x8013,
        }

        public static class POWER_SETTING_STATUS
        {
            public static readonly IntPtr RESUME_AUTOMATIC = (IntPtr)0x0012;

            public static readonly IntPtr POWERBROADCAST_SETTING = (IntPtr)0x8013;
        }

        public static class Enums
        {
            public static readonly IntPtr PBT_POWERSETTINGCHANGE = (IntPtr)0x8013;
        }
    }
}
