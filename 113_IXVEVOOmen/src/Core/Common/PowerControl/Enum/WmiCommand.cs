namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// BIOS WMI command types; reads and writes both go through command 0x20008.
    /// </summary>
    public enum WmiCommand
    {
        GET_SYSTEM_INFO = 0x20008,
        SET_SYSTEM_SETTING = 0x20008
    }

    /// <summary>
    /// Sub-commands of GET_SYSTEM_INFO.
    /// </summary>
    public enum WmiCommandSystemInfo
    {
        SYSTEM_INFO_GET_NUM_OF_FAN = 0x10,
        SYSTEM_INFO_GET_GPU_STATUS = 0x21,
        SYSTEM_INFO_GET_SMART_COMFORT_SENSOR_STATUS = 0x3A,
        SYSTEM_INFO_GET_THERMAL_POLICY_VERSION = 0x3B
    }

    /// <summary>
    /// Sub-commands of SET_SYSTEM_SETTING.
    /// </summary>
    public enum WmiCommandSystemSetting
    {
        SYSTEM_SETTING_GPU_STATUS = 0x22,
        SYSTEM_SETTING_CPU_POWER_SETTING = 0x29
    }

    /// <summary>
    /// Reply size asked of the BIOS for a command (4 bytes).
    /// </summary>
    public enum WmiPowerMode
    {
        PERFORMANCE = 4
    }
}
