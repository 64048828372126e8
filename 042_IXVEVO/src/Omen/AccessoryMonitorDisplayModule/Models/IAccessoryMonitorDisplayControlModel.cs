/*
 * Contract for the display page model: async setters for FPS counter, crosshair, adaptive sync,
 * response time, brightness and contrast values, plus applying, reading and resetting the whole
 * configuration. The setters take an optional handle that defaults to null.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public interface IAccessoryMonitorDisplayControlModel : IAccessoryMonitorBaseModel
    {
        public Task SetFPSCounterStatus(OnOffSwitch status, nint? handle = null);

        public Task SetCrosshairStatus(OnOffSwitch status, nint? handle = null);

        public Task SetAdaptiveSyncStatus(OnOffSwitch status, nint? handle = null);

        public Task SetResponseTime(ResponseTime responseTime, nint? handle = null);

        // setting page
        public Task SetDisplayConfiguration(DisplayDataInfo dataInfo, nint? handle = null);

        /// <summary>
        /// The Ewok, Jawa and Rath models implement this by reading the stored profile and falling
        /// back to product defaults when none is stored.
        /// </summary>
        public Task<DisplayDataInfo> GetDisplayConfiguration();

        public Task ResetMonitorConfiguration();

        /// <summary>
        /// Two crosshair style overloads: one takes a single style, the other a table of on/off
        /// flags per style, which Ewok's version combines into one bitmask.
        /// </summary>
        public Task SetCrosshairStyle(CrosshairStyle style, nint? handle = null);

        public Task SetCrosshairStyle(Dictionary<CrosshairStyle, bool> styleTable, nint? handle = null);

        public Task SetCrosshairColor(Color color, nint? handle = null);

        public Task SetFPSCounterLocation(FPSCounterLocation location, nint? handle = null);

        public Task SetCrosshairPosition(int X, int Y, nint? handle = null);

        public Task SetDisplayBrightness(int brightness, nint? handle = null);

        public Task SetDisplayContrast(int contrast, nint? handle = null);
    }
}
