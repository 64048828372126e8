/*
 * Pushes stored overlay settings (crosshair and FPS counter) to a Hypno monitor identified by a
 * window handle, and manages one shared dynamic crosshair helper. SetOverlayDataInfo writes every
 * setting, restores the on/off states and then restarts the dynamic crosshair when requested. When
 * that helper reports a value, OSDOpenEvent saves the matching color into the device's stored
 * profile and runs the registered sync callback.
 */
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using DynamicCrosshairHelper = IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.DynamicCrosshairHelper;

namespace IXVEVO.Omen.Background.HypnoBg
{
    public class HypnoOverlayControlHelper
    {
        /// <summary>
        /// A single static instance is shared across all handles, so at most one dynamic crosshair
        /// runs at a time. Enabling it for another monitor stops the current one.
        /// </summary>
        private static DynamicCrosshairHelper _dynamicCrosshairHelper;

        /// <summary>
        /// Runs after OSDOpenEvent saves a changed profile; RegisterSyncForegroundEvent keeps only
        /// the first delegate.
        /// </summary>
        private static SyncForegroundEvent _syncForegroundEvent;

        public delegate void SyncForegroundEvent();

        public static async Task SetOverlayDataInfo(OverlayDataInfo dataInfo, System.IntPtr handle)
        {
            // Both overlays are switched off before the new values are written. Each is switched
            // back on below only when its status in dataInfo is ON, so an overlay marked OFF ends
            // disabled.
            await MonitorVCPConfiguration.SetFPSCounterStatus(OnOffSwitch.OFF, handle);
            await MonitorVCPConfiguration.SetCrosshairStatus(OnOffSwitch.OFF, handle);
            await MonitorVCPConfiguration.SetCrosshairColor(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(DisplayProductEnum.Hypno), dataInfo.CrosshairColor, handle);
            await MonitorVCPConfiguration.SetCrosshairStyle(dataInfo.CrosshairStyleTable, handle);
            await MonitorVCPConfiguration.SetCrosshairPosition(dataInfo.Position_X, dataInfo.Position_Y, handle);
            await MonitorVCPConfiguration.SetFPSCounterLocation(dataInfo.FpsCounterLocation, handle);
            await MonitorVCPConfiguration.SetFPSCounterColor(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(DisplayProductEnum.Hypno), dataInfo.FrameRateCounterColor, handle);
            if (dataInfo.FpsCounterStatus == OnOffSwitch.ON)
            {
                await MonitorVCPConfiguration.SetFPSCounterStatus(OnOffSwitch.ON, handle);
            }

            if (dataInfo.CrosshairOverlayStatus == OnOffSwitch.ON)
            {
                await MonitorVCPConfiguration.SetCrosshairStatus(OnOffSwitch.ON, handle);
            }

            // This stops the running helper only if it belongs to this handle. A new one starts
            // after a 300 ms pause, and only when both the dynamic crosshair and the crosshair
            // overlay are on.
            SetDynamicCrosshair(false, handle);
            if (dataInfo.DynamicCrosshairEnable && dataInfo.CrosshairOverlayStatus == OnOffSwitch.ON)
            {
                await Task.Delay(300);
                SetDynamicCrosshair(true, handle);
            }
        }

        /// <summary>
        /// Enabling stops the previous static helper before replacing it; handle must be non-null
        /// then. Disabling acts only when handle matches the running helper's handle.
        /// </summary>
        public static void SetDynamicCrosshair(bool enable,System.IntPtr? handle)
        {
            if (enable)
            {
                _dynamicCrosshairHelper?.Stop();
                _dynamicCrosshairHelper = new DynamicCrosshairHelper(DisplayProductEnum.Hypno, handle.Value, OSDOpenEvent);
                _dynamicCrosshairHelper.Run();
            }
            else if (_dynamicCrosshairHelper != null && handle == _dynamicCrosshairHelper.GetHandle())
            {
                _dynamicCrosshairHelper.Stop();
                _dynamicCrosshairHelper = null;
            }
        }

        /// <summary>
        /// Stops the helper whatever handle it was started for.
        /// </summary>
        public static void StopAllDynamicCrosshair()
        {
            if (_dynamicCrosshairHelper != null)
            {
                _dynamicCrosshairHelper.Stop();
                _dynamicCrosshairHelper = null;
            }
        }

        public static void RegisterSyncForegroundEvent(SyncForegroundEvent syncForegroundEvent)
        {
            // Later registrations are ignored while a delegate is held.
            if (_syncForegroundEvent == null)
            {
                _syncForegroundEvent += syncForegroundEvent;
            }
        }

        /// <summary>
        /// Callback handed to each dynamic crosshair helper; it reads the device from the currently
        /// running helper.
        /// </summary>
        private static void OSDOpenEvent(uint value)
        {
            System.IntPtr deviceHwnd = _dynamicCrosshairHelper.GetHandle();
            int minValue = 0xB00;
            // The value is offset by 0xB00 to index the Hypno color list, so 0xB02 selects entry
            // 2.
            string selectedColor = AccessoryMonitorDefaultConfigHelper.CrosshairColorList(DisplayProductEnum.Hypno)[(int)value - minValue];
            string serialNum = "Hypno" + AccessoryDisplayHelper.Instance.GetSerialNumber(deviceHwnd);
            // The profile is keyed by "Hypno" plus the serial number; defaults are used when none
            // is stored.
            var monitorDataInfo = MonitorStorageHelper.GetProfileValue<OverlayDataInfo>("Overlay", "DisplayInfo", serialNum);
            if (monitorDataInfo == null)
            {
                monitorDataInfo = AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(DisplayProductEnum.Hypno);
            }

            monitorDataInfo.CrosshairColor = (Color)ColorConverter.ConvertFromString(selectedColor);
            // Dynamic crosshair is turned off in the saved profile along with storing the chosen
            // color.
            monitorDataInfo.DynamicCrosshairEnable = false;
            MonitorStorageHelper.SetProfileValue("Overlay", "DisplayInfo", monitorDataInfo, serialNum);
            _syncForegroundEvent();
        }
    }
}
