/*
 * Bundles the desktop power mode and thermal control for JSON. The settings constructor logs the
 * current desktop mode and maps it to power-mode flags. It then hands all three settings objects
 * to DesktopThermalControl, which builds the auto and manual fan views.
 */
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Utilities;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    public class DesktopPerformanceControls
    {
        [JsonProperty("desktopPowerMode")]
        public DesktopPowerMode DesktopPowerMode { get; private set; }

        [JsonProperty("desktopThermalControl")]
        public DesktopThermalControl DesktopThermalControl { get; private set; }


        [JsonConstructor]
        public DesktopPerformanceControls(DesktopPowerMode desktopPowerMode, DesktopThermalControl desktopThermalControl)
        {
            DesktopPowerMode = desktopPowerMode;
            DesktopThermalControl = desktopThermalControl;
        }

        /// <summary>
        /// currentDesktopSettings is read first, for the log and for Mode, so it must not be null;
        /// the other two objects are only passed on.
        /// </summary>
        public DesktopPerformanceControls(PerformanceControlSettingsDT currentDesktopSettings, PerformanceControlSettingsDTcustomFan currentSettingsDTcustomFan, PerformanceControlSettings currentLaptopSettings)
        {
            OMENEventSource.Log.Info("DesktopPerformanceControls.DesktopPowerMode currentDesktopSettings.Mode: " + currentDesktopSettings.Mode.ToString());
            DesktopPowerMode = new DesktopPowerMode(currentDesktopSettings.Mode);
            DesktopThermalControl = new DesktopThermalControl( currentDesktopSettings, currentSettingsDTcustomFan, currentLaptopSettings);
        }
    }
}
