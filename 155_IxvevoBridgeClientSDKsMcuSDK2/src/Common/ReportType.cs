namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common
{
    /// <summary>
    /// Kind of an auto report, as given by a command helper's AutoConvertReport. Callbacks are
    /// registered per handle and kind in HardwareEventHelper.
    /// </summary>
    public enum ReportType
    {
        None = 0,
        General_BatteryStatus,
        General_WirelessStatus,
        General_PhysicalKeyAndButtonPressed,
        MouseSurfaceCalibrationAutoReport,
        Mouse_Battery,
        Mouse_WirelessStatus,
        Mouse_DPI_Lv,
        Mouse_PhysicalKeyPressed,
        Keyboard_PhysicalKeyPressed,
        MousePad_AutoReport,

        // Names used by module and background callers.
        Auto,
        ButtonPressed,
        ButtonPressedData,
        ButtonPressedInfoReport,
        ButtonAction,
        ButtonStatus,
        AccessoryButtonReport,
        AA_ReportType_Button,
        AA_ReportType_Wireless,
        AA_ReportType_Battery,
        BatteryInfo,
        BatteryInformation,
        DPI,
        DPILv,
        DPILvChanged,
        DPI_LV_CHANGE,
        KbdKeyPressAutoReport,
        KbdWirelessStatus,
        Wireless,
        WirelessInfo,
        WirelessInfoChanged,
        WirelessLinkState,
        WirelessStatus,
        WIRELESS_STATUS,
        WIRELESS_STATUS_CHANGE
    }
}
