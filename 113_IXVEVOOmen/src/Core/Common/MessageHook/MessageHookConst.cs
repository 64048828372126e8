namespace IXVEVO.Omen.Core.Common.MessageHook
{
    public static class MessageHookConst
    {
        public enum WMessages
        {
            WM_TIMECHANGE = 0x001E,
            WM_POWERBROADCAST = 0x0218,
            WM_DEVICECHANGE = 0x0219,
            WM_WTSSESSION_CHANGE = 0x02B1,
        }

        public enum WMEventType
        {
            DBT_DEVICEARRIVAL = 0x8000,
            DBT_DEVICEREMOVECOMPLETE = 0x8004,
            PBT_POWERSETTINGCHANGE = 0x8013,
        }

        public enum DBTType
        {
            DBT_DEVTYP_OEM = 0x0000,
            DBT_DEVTYP_VOLUME = 0x0002,
            DBT_DEVTYP_PORT = 0x0003,
            DBT_DEVTYP_DEVICEINTERFACE = 0x0005,
            DBT_DEVTYP_HANDLE = 0x0006,
        }
    }
}
