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

        // Names the module and background callers use for the same reports. Callers that open
        // the device through McuGeneralHelper (AccessoryAutoReportHelper) get the General_*
        // reports, those that open it through McuMouseHelper (McCree helpers) the Mouse_* ones.
        WirelessStatus = General_WirelessStatus,
        Wireless = General_WirelessStatus,
        WirelessInfo = General_WirelessStatus,
        WirelessLinkState = General_WirelessStatus,
        WIRELESS_STATUS = General_WirelessStatus,
        KbdWirelessStatus = General_WirelessStatus,
        AA_ReportType_Wireless = General_WirelessStatus,

        BatteryInfo = General_BatteryStatus,
        BatteryInformation = General_BatteryStatus,
        AA_ReportType_Battery = General_BatteryStatus,

        ButtonPressed = General_PhysicalKeyAndButtonPressed,
        ButtonPressedInfoReport = General_PhysicalKeyAndButtonPressed,
        ButtonPressedData = General_PhysicalKeyAndButtonPressed,
        ButtonAction = General_PhysicalKeyAndButtonPressed,
        AccessoryButtonReport = General_PhysicalKeyAndButtonPressed,
        AA_ReportType_Button = General_PhysicalKeyAndButtonPressed,
        KbdKeyPressAutoReport = General_PhysicalKeyAndButtonPressed,

        WirelessInfoChanged = Mouse_WirelessStatus,
        WIRELESS_STATUS_CHANGE = Mouse_WirelessStatus,
        McCreeWirelessInfo = Mouse_WirelessStatus,
        McCreeBatteryInfo = Mouse_Battery,

        DPI = Mouse_DPI_Lv,
        DPILv = Mouse_DPI_Lv,
        DPILvChanged = Mouse_DPI_Lv,
        DPI_LV_CHANGE = Mouse_DPI_Lv,

        ButtonStatus = Mouse_PhysicalKeyPressed,

        // Names no command helper produces yet; kept apart from every report above.
        Auto = 0x100,
        sendWpaInfo = 0x101
    }
}
