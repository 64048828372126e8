/*
 * Manages at most one dynamic crosshair for a display product by creating, running and stopping a
 * DynamicCrosshairHelper bound to one monitor handle. Enabling first tears down the previous
 * crosshair. Disabling fires the single registered foreground-sync callback, which the caller
 * registers before any crosshair call, while StopAllDynamicCrosshair stops without notice. OSD
 * events raised by the crosshair helper come back through OSDOpenEvent.
 */
using System;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.Background.MegaDriveBg
{
    public class MegaDriveOverlayControlHelper
    {
        private DynamicCrosshairHelper _dynamicCrosshairHelper;

        private SyncForegroundEvent _syncForegroundEvent;

        public delegate void SyncForegroundEvent();

        protected DisplayProductEnum _display;

        protected string _profileKeyRootName;

        public MegaDriveOverlayControlHelper(DisplayProductEnum display, string regKeyName)
        {
            _profileKeyRootName = regKeyName;
            _display = display;
        }

        /// <summary>
        /// Only the first registration is kept, and later calls are ignored while a callback is
        /// set.
        /// </summary>
        public void RegisterSyncForegroundEvent(SyncForegroundEvent syncForegroundEvent)
        {
            if (_syncForegroundEvent == null)
            {
                _syncForegroundEvent += syncForegroundEvent;
            }
        }

        /// <summary>
        /// Stops and drops the current crosshair without calling the foreground-sync callback.
        /// </summary>
        public void StopAllDynamicCrosshair()
        {
            if (_dynamicCrosshairHelper != null)
            {
                _dynamicCrosshairHelper.Stop();
                _dynamicCrosshairHelper = null;
            }
        }
        
        /// <summary>
        /// Subtracts 2816 from the reported value to get an index into the product's crosshair
        /// color list, so a value of 2818 selects entry 2. It parses that entry as a WPF color and
        /// then fires the foreground-sync callback.
        /// </summary>
        private void OSDOpenEvent(uint value)
        {
            const int CROSSHAIR_COLOR_OFFSET = 2816;
            var index = (int)value - CROSSHAIR_COLOR_OFFSET;
            Color color = (Color)ColorConverter.ConvertFromString(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_display)[index]);
            var handle = _dynamicCrosshairHelper.GetHandle();
            _syncForegroundEvent();
        }

        #region MegaDRive

        public void MegaDriveSetDynamicCrosshair(bool enable, IntPtr? handle)
        {
            if (enable)
            {
                // Disabling first stops any existing crosshair, even one on another monitor, and
                // fires the sync callback. The helper below is then built new for this handle.
                MegaDriveSetDynamicCrosshair(false, handle);
                if (_dynamicCrosshairHelper == null)
                {
                    _dynamicCrosshairHelper =
                        new DynamicCrosshairHelper(_display, handle.Value, OSDOpenEvent, null);
                }
                _dynamicCrosshairHelper.Run();
            }
            else
            {
                if (_dynamicCrosshairHelper != null)
                {
                    _dynamicCrosshairHelper.Stop();
                    _dynamicCrosshairHelper = null;
                    _syncForegroundEvent();
                }
            }
        }

        #endregion
    }
}
