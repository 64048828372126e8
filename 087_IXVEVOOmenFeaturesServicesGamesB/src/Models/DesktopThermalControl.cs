/*
 * Pairs the auto and manual fan views for JSON. The settings constructor always builds both,
 * whatever the target view. The manual view comes from the custom fan settings alone, and the auto
 * view comes from all three settings objects, with its rules chosen by
 * PerformanceControlHelper.PerformanceControlTargetView.
 */
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    public class DesktopThermalControl
    {
        [JsonProperty("desktopAutoFanSettings")]
        public DesktopAutoFanSettings DesktopAutoFanSettings { get; private set; }

        [JsonProperty("desktopManualFanSettings")]
        public DesktopManualFanSettings DesktopManualFanSettings { get; private set; }

        [JsonConstructor]
        public DesktopThermalControl(DesktopAutoFanSettings desktopAutoFanSettings, DesktopManualFanSettings desktopManualFanSettings)
        {
            DesktopAutoFanSettings = desktopAutoFanSettings;
            DesktopManualFanSettings = desktopManualFanSettings;
        }

        /// <summary>
        /// The manual view walks FanList unconditionally, so the custom fan settings must be
        /// non-null with a FanList here, even in the laptop view.
        /// </summary>
        public DesktopThermalControl(PerformanceControlSettingsDT currentDesktopSettings, PerformanceControlSettingsDTcustomFan currentDesktopSettingsFanSettings, PerformanceControlSettings currentLaptopSettings)
        {
            DesktopManualFanSettings = new DesktopManualFanSettings(currentDesktopSettingsFanSettings);
            DesktopAutoFanSettings = new DesktopAutoFanSettings(currentDesktopSettings, currentDesktopSettingsFanSettings, currentLaptopSettings);
        }
    }
}
