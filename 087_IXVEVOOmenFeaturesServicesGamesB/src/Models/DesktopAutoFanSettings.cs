/*
 * Turns the current fan state into six "True"/"False" strings for the quiet, normal, turbo, auto,
 * manual and max fan modes. The settings constructor picks its rules from the static
 * PerformanceControlHelper.PerformanceControlTargetView. Depending on that view, it reads the
 * desktop fan mode, the custom-fan thermal control or the laptop max-fan state.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    public class DesktopAutoFanSettings
    {

        [JsonProperty("quiet")]
        public string Quiet { get; set; }

        [JsonProperty("normal")]
        public string Normal { get; set; }

        [JsonProperty("turbo")]
        public string Turbo { get; set; }

        [JsonProperty("auto")]
        public string Auto { get; set; }

        [JsonProperty("manual")]
        public string Manual { get; set; }

        [JsonProperty("max")]
        public string Max { get; set; }

        [JsonConstructor]
        public DesktopAutoFanSettings(string quiet, string normal, string turbo, string auto, string manual, string max)
        {
            Quiet = quiet;
            Normal = normal;
            Turbo = turbo;
            Auto = auto;
            Manual = manual;
            Max = max;
        }

        /// <summary>
        /// Only the three view names in the switch set anything; for any other view, all six
        /// properties stay null. Each branch reads only the settings objects it needs, so the
        /// laptop settings are not touched in the desktop views and the desktop ones are not
        /// touched in the laptop view.
        /// </summary>
        public DesktopAutoFanSettings(PerformanceControlSettingsDT currentDesktopSettings, PerformanceControlSettingsDTcustomFan currentDesktopSettingsFanSettings, PerformanceControlSettings currentLaptopSettings)
        {
            switch (PerformanceControlHelper.PerformanceControlTargetView)
            {
                // In the custom fan curve views, auto and manual follow the custom fan
                // ThermalControl, while quiet, normal and turbo follow the desktop FanMode. Each
                // is an equality test, so at most one flag per group is "True".
                case "PerformanceControlDesktopCustomFanCurve":
                case "PerformanceControlDesktopCustomFanCurveNew":
                    Max = bool.FalseString;
                    Auto = (currentDesktopSettingsFanSettings.ThermalControl == ThermalControl.Auto).ToString();
                    Manual = (currentDesktopSettingsFanSettings.ThermalControl == ThermalControl.Manual).ToString();
                    Normal = (currentDesktopSettings.FanMode == FanMode.Normal).ToString();
                    Quiet = (currentDesktopSettings.FanMode == FanMode.Quiet).ToString();
                    Turbo = (currentDesktopSettings.FanMode == FanMode.Turbo).ToString();
                    break;
                case "PerformanceControlDesktop":
                    Max = bool.FalseString;
                    Auto = bool.FalseString;
                    Manual = bool.FalseString;
                    Normal = (currentDesktopSettings.FanMode == FanMode.Normal).ToString();
                    Quiet = (currentDesktopSettings.FanMode == FanMode.Quiet).ToString();
                    Turbo = (currentDesktopSettings.FanMode == FanMode.Turbo).ToString();
                    break;
                // In the laptop view with max fan supported, Max and Auto are opposites: MaxFan On
                // gives Max "True" and Auto "False". Manual, Quiet, Normal and Turbo are "False"
                // in every laptop case.
                case "PerformanceControl":
                    if (PerformanceControlHelper.IsMaxFanSupported)
                    {
                        bool isMax = (currentLaptopSettings.MaxFan == MaxFanMode.On);
                        Max = isMax.ToString();
                        Auto = (!isMax).ToString();
                        Manual = bool.FalseString;
                    }
                    else
                    {
                        Max = bool.FalseString;
                        Auto = bool.FalseString;
                        Manual = bool.FalseString;
                    }
                    Normal = bool.FalseString;
                    Quiet = bool.FalseString;
                    Turbo = bool.FalseString;
                    break;
            }
        }
    }
}
