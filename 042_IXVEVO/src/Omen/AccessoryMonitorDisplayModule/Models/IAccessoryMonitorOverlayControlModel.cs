/*
 * Contract for the overlay page model: async setters for the FPS counter, the crosshair and the
 * game timer, applying and resetting the whole configuration, and a synchronous read of the
 * overlay configuration. Every member except ResetMonitorConfiguration takes an optional handle
 * that defaults to null.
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
    public interface IAccessoryMonitorOverlayControlModel : IAccessoryMonitorBaseModel
    {
        public Task SetFPSCounterStatus(OnOffSwitch status, nint? handle = null);

        public Task SetCrosshairStatus(OnOffSwitch status, nint? handle = null);

        public Task SetTimerStatus(OnOffSwitch status, nint? handle = null);

        // overlay page
        public Task SetCrosshairStyle(Dictionary<CrosshairStyle, bool> styleTable, nint? handle = null);

        public Task SetFPSCounterColor(Color color, nint? handle = null);

        public Task SetCrosshairColor(Color color, nint? handle = null);

        /// <summary>
        /// SetTimerColor, SetTimerType, SetTimerMessage and SetTimerBehavior each take a
        /// needTurnOnStatus flag; SetTimerType also takes needCheckHideStatus.
        /// </summary>
        public Task SetTimerColor(Color color, TimerType type, bool needTurnOnStatus, nint? handle = null);

        public Task SetTimerType(TimerType type, bool needTurnOnStatus, bool needCheckHideStatus, nint? handle = null);

        public Task SetTimerHideStatus(bool status, nint? handle = null);

        public Task SetTimerMessage(uint messageIndex, TimerType type, bool needTurnOnStatus, nint? handle = null);

        /// <summary>
        /// minutes defaults to 0 and comes before handle, so a caller passing a handle by position
        /// must also pass minutes.
        /// </summary>
        public Task SetTimerBehavior(TimerAction timerBehavior, TimerType type, bool needTurnOnStatus, int minutes = 0, nint? handle = null);

        public Task SetFPSCounterLocation(FPSCounterLocation location, nint? handle = null);

        public Task SetCrosshairPosition(int X, int Y, nint? handle = null);

        /// <summary>
        /// Unlike the other setters, the two dynamic crosshair members return void, so callers
        /// cannot await them.
        /// </summary>
        public void SetDynamicCrosshair(bool enable, nint? handle = null);

        public void ResetDynamicCrosshair(nint? handle = null);

        public Task SetDisplayConfiguration(OverlayDataInfo dataInfo, nint? handle = null);

        /// <summary>
        /// Returns the configuration directly rather than as a Task, and takes an optional root
        /// name before the handle.
        /// </summary>
        public OverlayDataInfo GetOverlayConfiguration(string rootName = "", nint? handle = null);

        public Task ResetMonitorConfiguration();
    }
}
