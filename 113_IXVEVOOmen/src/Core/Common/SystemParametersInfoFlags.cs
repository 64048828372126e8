namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// SystemParametersInfo actions that a WM_SETTINGCHANGE reports in its wParam
    /// (SettingChangeEventObject.Payload.Flags).
    /// </summary>
    public enum SystemParametersInfoFlags
    {
        /// <summary>
        /// Mouse thresholds and acceleration changed; the payload holds the three SPI_GETMOUSE values.
        /// </summary>
        SPI_SETMOUSE = 0x04,

        /// <summary>
        /// Pointer speed changed; the payload holds the SPI_GETMOUSESPEED value (1 to 20).
        /// </summary>
        SPI_SETMOUSESPEED = 0x71,
    }
}
