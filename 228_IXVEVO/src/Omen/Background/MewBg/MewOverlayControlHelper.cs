using System;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;

namespace IXVEVO.Omen.Background.MewBg
{
    public class MewOverlayControlHelper
    {
        private static DynamicCrosshairHelper _dynamicCrosshairHelper;
        private static SyncForegroundEvent _syncForegroundEvent;

        public delegate void SyncForegroundEvent();

        public static void RegisterSyncForegroundEvent(SyncForegroundEvent syncForegroundEvent)
        {
            // Only the first handler is kept; later registrations are ignored.
            if (_syncForegroundEvent == null)
            {
                _syncForegroundEvent += syncForegroundEvent;
            }
        }

        public static async Task SetOverlayDataInfo(OverlayDataInfo dataInfo, IntPtr handle)
        {
            if (dataInfo == null)
            {
                return;
            }

            // Both overlays are switched off before restyling and only switched back on afterwards
            // if the saved status is On.
            await MonitorVCPConfiguration.SetFPSCounterStatus(OnOffSwitch.Off, handle, 80);
            await MonitorVCPConfiguration.SetCrosshairStatus(OnOffSwitch.Off, handle, 80);
            await MonitorVCPConfiguration.SetCrosshairColor(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(DisplayProductEnum.Mew), dataInfo.CrosshairColor, handle, 80);
            await MonitorVCPConfiguration.SetCrosshairStyle(dataInfo.CrosshairStyleTable, handle, 80);
            await MonitorVCPConfiguration.SetCrosshairPosition(dataInfo.Position_X, dataInfo.Position_Y, handle, 80);
            await MonitorVCPConfiguration.SetFPSCounterLocation(dataInfo.FpsCounterLocation, handle, 80);
            await MonitorVCPConfiguration.SetFPSCounterColor(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(DisplayProductEnum.Mew), dataInfo.FrameRateCounterColor, handle, 80);

            if (dataInfo.FpsCounterStatus == OnOffSwitch.On)
            {
                await MonitorVCPConfiguration.SetFPSCounterStatus(OnOffSwitch.On, handle, 80);
            }

            if (dataInfo.CrosshairOverlayStatus == OnOffSwitch.On)
            {
                await MonitorVCPConfiguration.SetCrosshairStatus(OnOffSwitch.On, handle, 80);
            }

            // Stops only a running dynamic crosshair bound to this same handle; one on another
            // monitor keeps running.
            MewSetDynamicCrosshair(false, handle);

            if (dataInfo.DynamicCrosshairEnable && dataInfo.CrosshairOverlayStatus == OnOffSwitch.On)
            {
                // Short pause after the crosshair is switched on before dynamic mode starts;
                // dynamic mode runs only with the crosshair overlay on.
                await Task.Delay(300);
                MewSetDynamicCrosshair(true, handle);
            }
        }

        public static void StopAllDynamicCrosshair()
        {
            if (_dynamicCrosshairHelper != null)
            {
                _dynamicCrosshairHelper.Stop();
                _dynamicCrosshairHelper = null;
            }
        }

        public static void MewSetDynamicCrosshair(bool enable, IntPtr? handle)
        {
            if (enable)
            {
                // Stops any existing helper before replacing it; handle must be non-null here.
                _dynamicCrosshairHelper?.Stop();
                _dynamicCrosshairHelper = new DynamicCrosshairHelper(DisplayProductEnum.Mew, handle.Value, OSDOpenEvent);
                _dynamicCrosshairHelper.Run();
            }
            else
            {
                if (_dynamicCrosshairHelper != null && handle == _dynamicCrosshairHelper.GetHandle())
                {
                    _dynamicCrosshairHelper.Stop();
                    _dynamicCrosshairHelper = null;
                }
            }
        }

        private static void OSDOpenEvent(uint value)
        {
            // Monitor reports the chosen colour as 0x0B00 plus its index into the Mew crosshair
            // colour list, so 0x0B03 selects entry 3.
            int index = 0x0B00;
            string colorVaule = AccessoryMonitorDefaultConfigHelper.CrosshairColorList(DisplayProductEnum.Mew)[(int)value - index];

            IntPtr handle = _dynamicCrosshairHelper.GetHandle();
            string key = "Mew" + AccessoryDisplayHelper.Instance.GetSerialNumber(handle);

            // Profile entries are keyed by "Mew" plus the monitor serial number; a missing entry
            // falls back to the Mew default overlay configuration.
            var dataInfo = MonitorStorageHelper.GetProfileValue<OverlayDataInfo>("Overlay", "DisplayInfo", key);
            if (dataInfo == null)
            {
                dataInfo = AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(DisplayProductEnum.Mew);
            }

            dataInfo.CrosshairColor = (Color)ColorConverter.ConvertFromString(colorVaule);
            // Picking a colour on-screen ends dynamic mode, so the saved profile records it as
            // disabled with the picked colour.
            dataInfo.DynamicCrosshairEnable = false;

            MonitorStorageHelper.SetProfileValue("Overlay", "DisplayInfo", dataInfo, key);

            // Throws if no handler was registered, since the delegate is invoked without a null
            // check.
            _syncForegroundEvent();
        }
    }
}
