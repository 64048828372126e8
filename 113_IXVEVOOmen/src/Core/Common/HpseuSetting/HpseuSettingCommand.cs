/*
 * Commands for HPSEU settings. Most are Get and Set pairs for Drax app switching and for the
 * second display's brightness, touch, touch auto-disable during D3D, and sleeper. After them come
 * Request commands for single actions, such as an app switch, restoring defaults, mouse clicks, a
 * tutorial or an OSD, and then a window file path query.
 */
namespace IXVEVO.Omen.Core.Common.HpseuSetting
{
    public enum HpseuSettingCommand
    {
        GetDraxAppSwitchEnabled,
        SetDraxAppSwitchEnabled,
        GetDraxAppSwitchForManualMove,
        SetDraxAppSwitchForManualMove,
        GetDraxSecondDisplayDeviceName,
        GetDraxSecondDisplayBrightness,
        SetDraxSecondDisplayBrightness,
        GetDraxSecondDisplayTouchEnabled,
        SetDraxSecondDisplayTouchEnabled,
        GetDraxSecondDisplayTouchAutoDisableDuringD3d,
        SetDraxSecondDisplayTouchAutoDisableDuringD3d,
        GetDraxSecondDisplaySleeperEnabled,
        SetDraxSecondDisplaySleeperEnabled,
        GetDraxSecondDisplaySleeperTimeoutSecond,
        SetDraxSecondDisplaySleeperTimeoutSecond,
        RequestDraxAppSwitch,
        RequestDraxRestoreDefaultSettings,
        RequestMouseLeftClick,
        RequestMouseRightClick,
        RequestShowDraxTutorial,
        RequestShowOsdNewOmenDevice,
        GetWindowFilePath
    }
}
