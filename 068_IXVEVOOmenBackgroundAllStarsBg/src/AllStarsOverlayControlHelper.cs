/*
 * Pushes a stored crosshair and FPS-counter overlay configuration to a monitor through VCP
 * commands, and manages a single dynamic crosshair helper. SetOverlayDataInfo turns both overlays
 * off, writes colors, style, position and counter location, then turns back on only those the data
 * marks On. It then stops any dynamic crosshair and restarts it after a pause when it is enabled.
 * When the helper's OSD event fires, the chosen color is written into the stored profile and the
 * registered foreground callback runs, so RegisterSyncForegroundEvent is expected before a dynamic
 * crosshair starts.
 */
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;

namespace IXVEVO.Omen.Background.AllStarsBg;

public class AllStarsOverlayControlHelper
{
    public delegate void SyncForegroundEvent();

    private DynamicCrosshairHelper _dynamicCrosshairHelper;

    private SyncForegroundEvent _syncForegroundEvent;

    protected DisplayProductEnum _display;

    protected string _profileKeyRootName;

    public AllStarsOverlayControlHelper(DisplayProductEnum display, string regKeyName)
    {
        _profileKeyRootName = regKeyName;
        _display = display;
    }

    /// <summary>
    /// Only the first registration is kept; later calls are ignored while a callback is held.
    /// </summary>
    public void RegisterSyncForegroundEvent(SyncForegroundEvent syncForegroundEvent)
    {
        if (_syncForegroundEvent == null)
        {
            _syncForegroundEvent += syncForegroundEvent;
        }
    }

    public void StopAllDynamicCrosshair()
    {
        if (_dynamicCrosshairHelper != null)
        {
            _dynamicCrosshairHelper.Stop();
            _dynamicCrosshairHelper = null;
        }
    }

    public async Task SetOverlayDataInfo(OverlayDataInfo dataInfo, nint handle)
    {
        if (dataInfo == null)
        {
            return;
        }
        // Both overlays are switched off before reconfiguring so that the settings are changed
        // while hidden; each command passes 100, the same value as COMMAND_DELAY_TIME.
        await MonitorVCPConfiguration.SetFPSCounterStatus(OnOffSwitch.Off, handle, 100);
        await MonitorVCPConfiguration.SetCrosshairStatus(OnOffSwitch.Off, handle, 100);
        await MonitorVCPConfiguration.SetCrosshairColor(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_display), dataInfo.CrosshairColor, handle, 100);
        await MonitorVCPConfiguration.SetCrosshairStyle(dataInfo.CrosshairStyleTable, handle, 100);
        await MonitorVCPConfiguration.SetCrosshairPosition(dataInfo.Position_X, dataInfo.Position_Y, handle, 100);
        await MonitorVCPConfiguration.SetFPSCounterLocation(dataInfo.FpsCounterLocation, handle, 100);
        await MonitorVCPConfiguration.SetFPSCounterColor(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_display), dataInfo.FrameRateCounterColor, handle, 100);
        if (dataInfo.FpsCounterStatus == OnOffSwitch.On)
        {
            await MonitorVCPConfiguration.SetFPSCounterStatus(OnOffSwitch.On, handle, 100);
        }
        if (dataInfo.CrosshairOverlayStatus == OnOffSwitch.On)
        {
            await MonitorVCPConfiguration.SetCrosshairStatus(OnOffSwitch.On, handle, 100);
        }
        // Any running dynamic crosshair is stopped unconditionally, so it is only left running
        // when the branch below restarts it.
        AllStarsSetDynamicCrosshair(enable: false, dataInfo, handle);
        if (dataInfo.DynamicCrosshairEnable && dataInfo.CrosshairOverlayStatus == OnOffSwitch.On)
        {
            // Waits 300 ms, the same value as CROSSHAIR_COLOR_DELAY_TIME, after the crosshair was
            // switched on above.
            await Task.Delay(300);
            AllStarsSetDynamicCrosshair(enable: true, dataInfo, handle);
        }
    }

    private void OSDOpenEvent(uint value)
    {
        int num = 2816;
        // The reported value is offset by 2816 to index this model's color list; for example, a
        // value of 2818 selects entry 2.
        string colorValue = AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_display)[(int)value - num];
        nint handle = _dynamicCrosshairHelper.GetHandle();
        // The profile key is the root name followed by the serial number of the monitor the
        // running helper holds.
        string regKeyName = _profileKeyRootName + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);
        OverlayDataInfo profileValue = MonitorStorageHelper.GetProfileValue<OverlayDataInfo>("Overlay", "DisplayInfo", regKeyName, null);
        if (profileValue == null)
        {
            // Falls back to the model's default overlay configuration when no profile is stored.
            profileValue = AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(_display);
        }
        profileValue.CrosshairColor = (Color)ColorConverter.ConvertFromString(colorValue);
        // The stored profile is saved with the dynamic crosshair turned off before the foreground
        // is told to resync.
        profileValue.DynamicCrosshairEnable = false;
        MonitorStorageHelper.SetProfileValue("Overlay", "DisplayInfo", profileValue, regKeyName);
        _syncForegroundEvent();
    }

    public void AllStarsSetDynamicCrosshair(bool enable, OverlayDataInfo dataInfo, nint? handle)
    {
        if (enable)
        {
            // This recursive call stops and clears any existing helper, so the null check below
            // always builds a new helper from the current dataInfo; handle must then be non-null
            // because .Value is read.
            AllStarsSetDynamicCrosshair(enable: false, dataInfo, handle);
            if (_dynamicCrosshairHelper == null)
            {
                _dynamicCrosshairHelper = new DynamicCrosshairHelper(_display, handle.Value, OSDOpenEvent, dataInfo);
            }
            _dynamicCrosshairHelper.Run();
        }
        else if (_dynamicCrosshairHelper != null)
        {
            _dynamicCrosshairHelper.Stop();
            _dynamicCrosshairHelper = null;
        }
    }
}
