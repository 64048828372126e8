/*
 * Describes a laptop's power mode as JSON string flags for an outgoing payload. The JSON
 * constructor restores the values exactly as given. The PerformanceMode constructor works each
 * flag out from the one mode passed in and logs the inputs. Each mode flag is the text of a bool,
 * "True" or "False".
 */
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Utilities;
using Newtonsoft.Json;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    public class LaptopPowerMode
    {
        [JsonProperty("autoSwitchEcoMode")]
        public string AutoSwitchEcoMode { get; private set; }

        [JsonProperty("eco")]
        public string Eco { get; private set; }

        [JsonProperty("quiet")]
        public string Quiet { get; private set; }

        [JsonProperty("coolOrComfort")]
        public string CoolOrComfort { get; private set; }

        [JsonProperty("balancedOrDefault")]
        public string BalancedOrDefault { get; private set; }

        [JsonProperty("performance")]
        public string Performance { get; private set; }

        [JsonConstructor]
        public LaptopPowerMode(string autoSwitchEcoMode, string eco, string quiet, string coolOrComfort, string balancedOrDefault, string performance)
        {
            AutoSwitchEcoMode = autoSwitchEcoMode;
            Eco = eco;
            Quiet = quiet;
            CoolOrComfort = coolOrComfort;
            BalancedOrDefault = balancedOrDefault;
            Performance = performance;
        }

    
        public LaptopPowerMode(PerformanceMode mode)
        {
            // Comes from the global setting, not from the mode argument.
            AutoSwitchEcoMode = PerformanceControlGlobalSettings.AutoSwitchToEcoMode.ToString();
            OMENEventSource.Log.Info("AutoSwitchEcoMode: " + AutoSwitchEcoMode);
            // Eco, Quiet and CoolOrComfort each compare against a single enum value.
            Eco = mode.Equals(PerformanceMode.Eco).ToString();
            OMENEventSource.Log.Info("LaptopPowerMode mode: " + mode.ToString());
            Quiet = mode.Equals(PerformanceMode.Quiet).ToString();
            CoolOrComfort = mode.Equals(PerformanceMode.CoolComfort).ToString();
            
            // Several entertainment and power-saving variants all count as balanced. For example,
            // PerformanceMode.PmPowerSaving gives BalancedOrDefault "True" and "False" for the
            // other four flags. A mode in none of the lists sets all five flags to "False".
            BalancedOrDefault = (new[] { PerformanceMode.Default, PerformanceMode.EdfEntertainment, PerformanceMode.PmEntertainment, 
                                PerformanceMode.EdfPowerSaving, PerformanceMode.PmPowerSaving, PerformanceMode.AsPowerSaving }
                                .Contains(mode)).ToString();

            Performance = (new[] { PerformanceMode.Performance, PerformanceMode.EdfPerformance, PerformanceMode.PmPerformance, 
                                PerformanceMode.AsPerformance }
                                .Contains(mode)).ToString();
        }
    }
}
