/*
 * Snapshot of performance-control state for JSON output: three enabled flags stored as bool text,
 * plus laptop and desktop control objects. It has three constructors. The JSON constructor copies
 * values as given. The settings-based one converts and logs the flags and builds both control
 * objects. The parameterless one leaves every property null.
 */
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    public class PerformanceControlData
    {
        [JsonProperty("performanceControlsEnabled")]
        public string PerformanceControlsEnabled { get; private set; }

        [JsonProperty("laptopPerformanceControlsEnabled")]
        public string LaptopPerformanceControlsEnabled { get; private set; }

        [JsonProperty("laptopPerformanceControls")]
        public LaptopPerformanceControls LaptopPerformanceControls { get; private set; }

        [JsonProperty("desktopPerformanceControlsEnabled")]
        public string DesktopPerformanceControlsEnabled { get; private set; }

        [JsonProperty("desktopPerformanceControls")]
        public DesktopPerformanceControls DesktopPerformanceControls { get; private set; }

        [JsonConstructor]
        public PerformanceControlData(string performanceControlsEnabled, string laptopPerformanceControlsEnabled, LaptopPerformanceControls laptopPerformanceControls, 
                                        string desktopPerformanceControlsEnabled, DesktopPerformanceControls desktopPerformanceControls)
        {
            PerformanceControlsEnabled = performanceControlsEnabled;
            LaptopPerformanceControlsEnabled = laptopPerformanceControlsEnabled;
            LaptopPerformanceControls = laptopPerformanceControls;
            DesktopPerformanceControlsEnabled = desktopPerformanceControlsEnabled;
            DesktopPerformanceControls = desktopPerformanceControls;
        }

        /// <summary>
        /// Both control objects are built whatever the enabled flags say. Even when
        /// LaptopPerformanceControlsEnabled is "False", the laptop controls are still filled from
        /// the settings passed in.
        /// </summary>
        public PerformanceControlData(bool performanceControlsEnabled,
            bool laptopPerformanceControlsEnabled, PerformanceControlSettings currentLaptopSettings, PerformanceControlSettingsV1 currentLaptopSettingsV1,
            bool desktopPerformanceControlsEnabled, PerformanceControlSettingsDT currentDesktopSettings, PerformanceControlSettingsDTcustomFan currentSettingsDTcustomFan)
        {
            // bool.ToString gives "True" or "False", so the flags serialize as strings, not JSON
            // booleans.
            PerformanceControlsEnabled = performanceControlsEnabled.ToString();
            OMENEventSource.Log.Info("PerformanceControlsEnabled: " + PerformanceControlsEnabled);

            LaptopPerformanceControlsEnabled = laptopPerformanceControlsEnabled.ToString();
            OMENEventSource.Log.Info("LaptopPerformanceControlsEnabled: " + LaptopPerformanceControlsEnabled);
            DesktopPerformanceControlsEnabled = desktopPerformanceControlsEnabled.ToString();
            OMENEventSource.Log.Info("DesktopPerformanceControlsEnabled: " + DesktopPerformanceControlsEnabled);
            LaptopPerformanceControls = new LaptopPerformanceControls(currentLaptopSettings, currentLaptopSettingsV1);
            // The desktop controls also receive the laptop settings object, alongside the two
            // desktop settings.
            DesktopPerformanceControls = new DesktopPerformanceControls(currentDesktopSettings, currentSettingsDTcustomFan, currentLaptopSettings);
        }

        /// <summary>
        /// No property is set, so all five stay null.
        /// </summary>
        public PerformanceControlData()
        { }  
    }
}
