/*
 * Reports the laptop fan mode as three string toggles, Max, Auto and Manual, together with the
 * manual fan settings, for JSON output. The settings-based constructor logs its inputs, fills the
 * toggles through SetFanToggles and then builds LaptopManualFanSettings from the same two settings
 * objects. SetFanToggles chooses its source from the global
 * PerformanceControlHelper.PerformanceControlTargetView string. Legacy views read MaxFan from
 * PerformanceControlSettings. V2 views read ThermalControl from PerformanceControlSettingsV1.
 */
using System.Linq;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    public class LaptopThermalControl
    {
        [JsonProperty("max")]
        public string Max { get; private set; }
        [JsonProperty("auto")]
        public string Auto { get; private set; }
        [JsonProperty("manual")]
        public string Manual { get; private set; }

        [JsonProperty("laptopManualFanSettings")]
        public LaptopManualFanSettings LaptopManualFanSettings { get; private set; }

        [JsonConstructor]
        public LaptopThermalControl(string max, string auto, string manual, 
                                    LaptopManualFanSettings manualFanSettings)
        {
            Max = max;
            Auto = auto;
            Manual = manual;
            LaptopManualFanSettings = manualFanSettings;
        }

        public LaptopThermalControl(PerformanceControlSettings currentSettings, PerformanceControlSettingsV1 currentSettingsV1)
        {
            // Both settings arguments are dereferenced here, so passing null for either throws
            // before any toggle is set.
            OMENEventSource.Log.Info("LaptopThermalControl currentSettings.MaxFan: " + currentSettings.MaxFan.ToString());
            OMENEventSource.Log.Info("LaptopThermalControl currentSettingsV1.ThermalMode: " + currentSettingsV1.ThermalControl.ToString());
            SetFanToggles(currentSettings, currentSettingsV1);
            LaptopManualFanSettings = new LaptopManualFanSettings(currentSettings, currentSettingsV1);
        }

        /// <summary>
        /// Always returns true. If the target view matches no case, the toggles keep their earlier
        /// values, which are null when called from the constructor.
        /// </summary>
        public virtual bool SetFanToggles(PerformanceControlSettings currentSettings, PerformanceControlSettingsV1 currentSettingsV1)
        {
            switch (PerformanceControlHelper.PerformanceControlTargetView)
            {
                // This case needs max-fan support. MaxFan On gives Max "True" and Auto "False",
                // Off gives the reverse, and Manual is always "False".
                case nameof(PerformanceControlTargetView.PerformanceControl) when PerformanceControlHelper.IsMaxFanSupported:
                    {
                        bool thermalEnable = currentSettings.MaxFan == MaxFanMode.On;
                        Max = thermalEnable.ToString();
                        Auto = (!thermalEnable).ToString();
                        Manual = bool.FalseString;
                    }
                    break;

                // This is the legacy view without max-fan support, so all three toggles report
                // "False".
                case nameof(PerformanceControlTargetView.PerformanceControl):
                    Max = bool.FalseString;
                    Auto = bool.FalseString;
                    Manual = bool.FalseString;
                    break;

                // In all three V2 views the toggle that matches ThermalControl becomes "True". For
                // example, ThermalControl.Manual gives "False", "False", "True". Any other value
                // leaves all three "False".
                case nameof(PerformanceControlTargetView.PerformanceControlV2):
                case nameof(PerformanceControlTargetView.PerformanceControlV2CustomFanCurve):
                case nameof(PerformanceControlTargetView.PerformanceControlV2Unleashed):
                    Max = (currentSettingsV1.ThermalControl == ThermalControl.Max).ToString();
                    Auto = (currentSettingsV1.ThermalControl == ThermalControl.Auto).ToString();
                    Manual = (currentSettingsV1.ThermalControl == ThermalControl.Manual).ToString();
                    break;
            }

            return true;
        }
    }
}
